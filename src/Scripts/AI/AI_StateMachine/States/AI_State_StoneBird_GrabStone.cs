using UnityEngine;

public class AI_State_StoneBird_GrabStone : AI_State
{
	[SerializeField] float grabStoneTime = 3;
	[SerializeField] float grabPointDistance = 2;
	[SerializeField] float flySpeed = 8;
	[SerializeField] float rotationSpeed = 3;

	[HideInInspector]
	public float grabStoneTimer;

	AI_StateMachine_StoneBird stoneBirdSM;
	Vector3 grabPoint;

	protected override void Awake()
	{
		base.Awake();

		stoneBirdSM = stateMachine as AI_StateMachine_StoneBird;
		grabPoint = stateMachine.transform.position;
	}

	public override void EnterState()
	{
		base.EnterState();

		grabStoneTimer = 0;
		stateMachine.movement.SetMovementType(MovementType.Translate);
	}

	public override void UpdateState()
	{
		base.UpdateState();

		if (!Dravelin_Network.IsHost) return;

		if (Vector3.Distance(stateMachine.transform.position, grabPoint) > grabPointDistance)
		{
			stateMachine.movement.MoveLook_Translate(stateMachine.transform, grabPoint, flySpeed, rotationSpeed);
			return;
		}

		grabStoneTimer += Time.deltaTime;
		if (grabStoneTimer >= grabStoneTime)
		{
			stoneBirdSM.target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
			stateMachine.ChangeState(stoneBirdSM.dropStoneState);
		}
	}

	public override void OnWorldShift(Vector3 shift)
	{
		base.OnWorldShift(shift);

		grabPoint -= shift;
	}

	public override RGD_AI_State SaveState()
	{
		return new RGD_Stonebird_GrabStone(this);
	}
}
