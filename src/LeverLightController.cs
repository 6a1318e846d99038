/*
 * Sets this object's starting angle once, then each frame eases a linked object toward one of two
 * angles, chosen by which side this object is rotated to.
 */
using UnityEngine;

public class LeverLightController : MonoBehaviour
{
    [SerializeField] Transform rotateObject;
    [SerializeField] float rightRotateAngle;
    [SerializeField] float leftRotateAngle;
    [SerializeField] float rotateTime;
    [SerializeField] float defaultRotationAngle;

    private void Start()
    {
        gameObject.transform.localRotation = Quaternion.Euler(0f, 0f, defaultRotationAngle);
    }

    private void Update()
    {
        // rotateTime is a per-frame blend fraction, not seconds: at 0.1 each frame closes a tenth
        // of the remaining gap, and values above 1 act as 1.
        if (this.transform.rotation.z >= 0)
        {
            rotateObject.rotation = Quaternion.Lerp(rotateObject.rotation, Quaternion.Euler(new Vector3(0, 0, rightRotateAngle)), rotateTime);
        }
        else
        {
            rotateObject.rotation = Quaternion.Lerp(rotateObject.rotation, Quaternion.Euler(new Vector3(0, 0, leftRotateAngle)), rotateTime);
        }
    }
}
