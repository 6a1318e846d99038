/*
 * Slides a set of chain pieces sideways whenever an elevator moves, and shows only the pieces
 * lying between this wheel and a right-hand wheel. Movement arrives through the public
 * OnElevatorMovement delegate, which this component subscribes to only while enabled. Only the
 * instance marked isLeft moves the chains.
 */
using UnityEngine;

public class FixedWheelController : MonoBehaviour
{
    [SerializeField] Transform[] chains;
    [SerializeField] Transform fixedWheelRight;
    [SerializeField] RopeElevator ropeLeft;
    [SerializeField] float movingSpeed = 0.03f;
    [SerializeField] bool isLeft;
    public System.Action<Vector2> OnElevatorMovement;

    private void OnEnable()
    {
        OnElevatorMovement += OnElevatorMoving;
        UpdateChain();
    }

    private void OnDisable()
    {
        OnElevatorMovement -= OnElevatorMoving;
    }

    private void OnElevatorMoving(Vector2 dir)
    {
        if(!isLeft)
        {
            return;
        }
        // Any y that is not positive, zero included, moves the chains left.
        if(dir.y > 0)
        {
            UpdateChainsPosition(movingSpeed);
        }
        else
        {
            UpdateChainsPosition(-movingSpeed);
        }
    }

    private void UpdateChainsPosition(float speed)
    {
        for (int i = 0; i < chains.Length; i++)
        {
            chains[i].position += Vector3.right * speed;
        }
        UpdateChain();
    }

    void UpdateChain()
    {
        for (int i = 0; i < chains.Length; i++)
        {
            float x = chains[i].position.x;
            // The bounds are inclusive and in world x: with this wheel at 0 and the right wheel at
            // 5, a chain moved from 4.98 to 5.01 is hidden.
            bool active = (transform.position.x <= x && x <= fixedWheelRight.position.x);
            chains[i].gameObject.SetActive(active);
        }
    }
}
