/*
 * Stops all movement on entry so the bear stands still while guarding.
 */
using Steamworks;
using UnityEngine;

public class AI_State_MamaBear_GuardCave : AI_State
{
    public override void EnterState()
    {
        base.EnterState();
        stateMachine.movement.SetMovementType(MovementType.None);
    }
}
