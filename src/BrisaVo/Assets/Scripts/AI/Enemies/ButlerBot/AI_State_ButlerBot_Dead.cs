/*
 * After the base death handling, re-enables an optional pickup collider and its game object, and
 * does nothing more when none is assigned.
 */
using UnityEngine;

public class AI_State_ButlerBot_Dead : AI_State_Dead
{
    public Collider pickupColliderToReset;

    public override void EnterState()
    {
        base.EnterState();

        if(pickupColliderToReset != null)
        {
            pickupColliderToReset.enabled = true;
            pickupColliderToReset.gameObject.SetActiveSafe(true);
        }
    }
}
