/*
 * Switches the animal to floating. If water float is not already active, entry sets
 * character-controller movement, activates floating and, when the controller is grounded, nudges
 * it 0.05 units along world forward.
 */
using Steamworks;
using UnityEngine;

public class AI_State_Domestic_Water : AI_State
{
    public override void EnterState()
    {
        base.EnterState();

        if (!stateMachine.movement.waterFloat.IsActive())
        {
            stateMachine.movement.SetMovementType(MovementType.CharacterController);
            stateMachine.movement.waterFloat.Activate();

            if(stateMachine.movement.characterController.isGrounded)
            {
                stateMachine.movement.characterController.Move(Vector3.forward * 0.05f);
            }
        }
    }
}
