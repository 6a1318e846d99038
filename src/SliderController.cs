/*
 * Turns the slider's distance from a left anchor point into a Z rotation for rotateObject, easing
 * toward it every frame.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class SliderController : MonoBehaviour
{
    [SerializeField]
    private Transform rotateObject;
    [SerializeField]
    private float maxRotateAngle;
    [SerializeField]
    private float minRotateAngle;
    [SerializeField]
    private float rotateTime;

    private DistanceJoint2D distanceJoin;
    private Vector2 left;

    [SerializeField]
    private float startLocalPos;

    void Start()
    {
        distanceJoin = GetComponent<DistanceJoint2D>();
        // The anchor is taken from the position before the local position is reset on the next
        // line, one joint distance to the left.
        left = new Vector2(transform.position.x - distanceJoin.distance, transform.position.y);
        this.transform.localPosition = new Vector3(startLocalPos, 0, 0);
    }

    void Update()
    {
        // Twice the joint distance maps to the full angle range, and the angle starts at 0 rather
        // than minRotateAngle. For example, with a distance of 1, a range of 90 and the slider 1
        // unit from left, the angle is 45.
        float currentAngle = Vector2.Distance(left, transform.position) * Mathf.Abs(maxRotateAngle - minRotateAngle) / (distanceJoin.distance * 2);
        // rotateTime acts as a per-frame Lerp fraction, clamped to 0..1.
        rotateObject.rotation = Quaternion.Lerp(rotateObject.rotation, Quaternion.Euler(new Vector3(0, 0, currentAngle)), rotateTime);
    }
}
