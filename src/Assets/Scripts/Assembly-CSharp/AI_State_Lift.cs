/*
 * Lifts the AI straight up on the host. Entry sets a target liftHeight above this object and sets
 * the speed to liftSpeed. Each update translates toward the target and switches to nextState once
 * within 0.2 units.
 */
using UnityEngine;

public class AI_State_Lift : AI_State
{
	[SerializeField] private float liftHeight = 3;
	[SerializeField] private float liftSpeed = 5;

	[SerializeField] private AI_State nextState;

	Vector3 targetPoint = Vector3.zero;
	[SerializeField] protected AI_Movement movement;

	public override void EnterState()
	{
		base.EnterState();

		if (Dravelin_Network.IsHost)
		{
			// The start point is this component's transform, not the state machine's.
			targetPoint = transform.position + Vector3.up * liftHeight;
			movement.SetMovementSpeed(liftSpeed, true);
		}
	}

	public override void UpdateState()
	{
		base.UpdateState();
		if (Dravelin_Network.IsHost)
		{
			movement.Move_Translate(stateMachine.transform, targetPoint, movement.MovementSpeed);
			if (Vector3.Distance(stateMachine.transform.position, targetPoint) < 0.2f)
			{
				stateMachine.ChangeState(nextState);
			}
		}
	}
}
