/*
 * Runs one side of a pair of counterweighted elevators. Each side adds up the mass of the
 * rigidbodies touching it through its collision callbacks. In Update, the heavier side moves its
 * own parent down and the sibling's parent up by speed each frame. It does this only when raycasts
 * find nothing below itself and nothing blocking above the sibling. Each move also notifies the
 * wheel controller, and chain links are shown only below the wheel.
 */
using UnityEngine;
using UnityEngine.U2D;

public class RopeElevator : MonoBehaviour
{
    [SerializeField]
    private Transform fixedWheel;
    private FixedWheelController fixedWheelController;

    [SerializeField]
    private RopeElevator siblingRopeElevator;

    [SerializeField]
    private float speed;

    [SerializeField]
    private LayerMask collisionMask;
    private BoxCollider2D collider;
    private Rigidbody2D rigi;

    [SerializeField]
    private Transform[] chains;

    /// <summary>
    /// Running total that goes up on collision enter and down on exit; the sibling reads it through
    /// SumWeight.
    /// </summary>
    private float sumWeight;
    public float SumWeight {
        get { return sumWeight; }
        set { sumWeight = value; }
    }

    [SerializeField]
    private float skinWidth = 0.04f;
    private Transform parentTrans;

    void Start()
    {
        parentTrans = transform.parent;
        collider = GetComponent<BoxCollider2D>();
        rigi = GetComponent<Rigidbody2D>();
        fixedWheelController = fixedWheel.gameObject.GetComponent<FixedWheelController>();
        UpdateChain();
    }

    void Update()
    {
        // Only the strictly heavier side drives, so the pair moves once per frame and stays still
        // when the weights are equal. The step is not scaled by deltaTime, so speed is in units
        // per frame.
        if (sumWeight > siblingRopeElevator.SumWeight && CanMoveDownwards() && siblingRopeElevator.CanMoveUpwards()) {
            Moving(Vector2.down);
            siblingRopeElevator.Moving(Vector2.up);
        }

        UpdateChain();
    }

    private void UpdateChain()
    {
        for (int i = 0; i < chains.Length; i++) {
            // Links at or above the wheel's height are deactivated.
            bool isShow = chains[i].gameObject.transform.position.y < fixedWheel.position.y;
            chains[i].gameObject.SetActive(isShow);
        }
    }

    private void Moving(Vector2 dir)
    {
        // Moves the parent rather than this object, so everything under the parent moves together.
        parentTrans.position = transform.position + ((Vector3) dir) * speed;
        fixedWheelController.OnElevatorMovement(dir);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Rigidbody2D collidingBody = collision.gameObject.GetComponent<Rigidbody2D>();

        if (collidingBody != null) {
            sumWeight += collidingBody.mass;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        Rigidbody2D collidingBody = collision.gameObject.GetComponent<Rigidbody2D>();

        if (collidingBody != null) {
            sumWeight -= collidingBody.mass;
        }
    }

    private bool CanMoveUpwards()
    {
        Bounds bounds = collider.bounds;

        // Rays start skinWidth above the top edge and reach skinWidth further. For example, a top
        // edge of 1.0 with skinWidth 0.04 gives a probe band from 1.04 to 1.08.
        float yPos = bounds.max.y + skinWidth;

        return !ExistBarrier(Vector2.up, yPos);
    }

    private bool CanMoveDownwards()
    {
        Bounds bounds = collider.bounds;

        float yPos = bounds.min.y - skinWidth;

        return !ExistBarrier(Vector2.down, yPos);
    }

    private bool ExistBarrier(Vector2 dir, float yPos)
    {
        Bounds bounds = collider.bounds;

        // The edges are inset by twice skinWidth, and 100 rays span startX to endX inclusive, so
        // the spacing is width/99. A box 2.0 wide with skinWidth 0.04 spans 1.84, giving a spacing
        // of about 0.0186.
        float startX = bounds.min.x + skinWidth * 2;
        float endX = bounds.max.x - skinWidth * 2;

        float rayCountMax = 100f;
        float raySpacing = (endX - startX) / (rayCountMax - 1);
        bool blocked = false;

        for (int i = 0; i < rayCountMax; i++) {
            Vector2 rayOrigin = new Vector2(startX + i * raySpacing, yPos);
            RaycastHit2D hit = Physics2D.Raycast(rayOrigin, dir, skinWidth, collisionMask);
            if (hit) {
                string tag = hit.collider.gameObject.tag;
                // Going up, Player or Stone hits are ignored so they can ride along; any other hit
                // in the mask blocks, and going down every hit blocks.
                if (dir == Vector2.up) {
                    if (tag == "Player" || tag == "Stone") {
                        continue;
                    }
                }

                blocked = true;
            }
        }

        return blocked;
    }
}
