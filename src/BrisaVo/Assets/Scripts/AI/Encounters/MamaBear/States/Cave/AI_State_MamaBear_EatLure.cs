/*
 * Keeps the bear still while it eats the lure. Entry stops all movement, and each update turns the
 * model to face the lure transform held by the bear state machine.
 */
using UnityEngine;

public class AI_State_MamaBear_EatLure : AI_State
{
    private AI_StateMachine_MamaBear stateMachine_MamaBear;

    public override void EnterState()
    {
        base.EnterState();
        stateMachine_MamaBear = stateMachine as AI_StateMachine_MamaBear;

        stateMachine.movement.SetMovementType(MovementType.None);
    }

    public override void UpdateState()
    {
        base.UpdateState();
        stateMachine_MamaBear.movement.model.LookAt(stateMachine_MamaBear.lureTransform);
    }
}
