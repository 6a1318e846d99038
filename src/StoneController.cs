/*
 * Parents the stone to the parent of an Elevator-tagged trigger it enters, unless that trigger's
 * layer mask equals groundLayer exactly; leaving any trigger detaches it.
 */
using UnityEngine;

public class StoneController : MonoBehaviour
{
    [SerializeField]
    private LayerMask groundLayer;

    private void OnTriggerExit2D(Collider2D collision)
    {
        transform.SetParent(null);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        int layer = collision.gameObject.layer;

        if (1 << layer != (int)groundLayer && collision.gameObject.tag == "Elevator") {
            transform.SetParent(collision.transform.parent);
        }
    }

}
