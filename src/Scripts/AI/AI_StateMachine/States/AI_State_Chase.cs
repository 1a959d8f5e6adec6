using UnityEngine;

public class AI_State_Chase : AI_State
{
	[SerializeField] protected float chaseMovementSpeed = 4;
	[SerializeField] protected float detectPlayerDistance = 20;
	[SerializeField] protected float distanceFromOrigin = 30;
	[SerializeField] float inRangeDistance = 2;
	[SerializeField] AI_State inRangeState;
	[SerializeField] AI_State lostTargetState;

	protected Network_Player target;
	Vector3 origin;

	protected override void Awake()
	{
		base.Awake();

		origin = stateMachine.transform.position;
	}

	public override void EnterState()
	{
		base.EnterState();

		stateMachine.movement.SetMovementType(MovementType.NavmeshAgent);
		stateMachine.movement.SetMovementSpeed(chaseMovementSpeed, true);
	}

	public override void ExitState()
	{
		base.ExitState();

		stateMachine.movement.SetMovementSpeed(stateMachine.movement.defaultMovementSpeed, true);
	}

	public override void UpdateState()
	{
		base.UpdateState();

		if (!Dravelin_Network.IsHost) return;

		target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, detectPlayerDistance, false);

		if (target == null || Vector3.Distance(origin, target.transform.position) > distanceFromOrigin)
		{
			stateMachine.ChangeState(lostTargetState);
			return;
		}

		if (IsInRangeOfPoint(target.transform.position))
		{
			stateMachine.ChangeState(inRangeState);
			return;
		}

		Chase(target, target.FeetPosition);
	}

	public override void OnWorldShift(Vector3 shift)
	{
		base.OnWorldShift(shift);

		origin -= shift;
	}

	protected void Chase(Network_Player player, Vector3 point)
	{
		target = player;
		stateMachine.movement.MoveLook_Navmesh(point, chaseMovementSpeed);
	}

	protected virtual bool IsInRangeOfPoint(Vector3 point)
	{
		return Vector3.Distance(stateMachine.transform.position, point) <= inRangeDistance;
	}
}
