/*
 * Lets the switch move while the rotation quaternion's z component, not an Euler angle, is above
 * zero.
 */
using UnityEngine;

public class LeverController : SwitchObject
{
    protected override bool MoveCondition()
    {
        return transform.rotation.z > 0;
    }
}
