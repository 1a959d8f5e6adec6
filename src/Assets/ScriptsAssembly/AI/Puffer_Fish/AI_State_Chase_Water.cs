using UnityEngine;

public class AI_State_Chase_Water : AI_State
{
	[SerializeField]
	private float chaseMovementSpeed = 3f;

	[SerializeField]
	private float chaseRotationSpeed = 4f;

	[SerializeField]
	private float loseTargetDistance = 15f;

	[SerializeField]
	private float reachTargetDistance = 2f;

	[SerializeField]
	private AI_State reachTargetState;

	[SerializeField]
	private AI_State lostTargetState;

	public override void EnterState()
	{
		base.EnterState();
		stateMachine.movement.SetMovementType(MovementType.Translate);
	}

	public override void ExitState()
	{
		base.ExitState();
		stateMachine.movement.SetMovementSpeed(stateMachine.movement.defaultMovementSpeed);
	}

	public override void UpdateState()
	{
		base.UpdateState();
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		Network_Player target = Helper.ClosestPlayerInWaterToPoint(stateMachine.transform.position, loseTargetDistance);
		if (target == null || !Helper.IsValidWaterTarget(target))
		{
			stateMachine.ChangeState(lostTargetState);
			return;
		}
		if (Vector3.Distance(stateMachine.transform.position, target.transform.position) <= reachTargetDistance)
		{
			stateMachine.ChangeState(reachTargetState);
			return;
		}
		stateMachine.movement.ChangeMovementSpeedTowards(chaseMovementSpeed, 5f);
		stateMachine.movement.MoveLookObstruction_Translate(stateMachine.transform, target.transform.position, stateMachine.movement.MovementSpeed, chaseRotationSpeed);
	}
}
