using UnityEngine;

public class AI_State_StoneBird_DropStone : AI_State
{
	[SerializeField] GameObject stoneModel;
	[SerializeField] GameObject stonePrefab;
	[SerializeField] float flyHeight = 15;
	[SerializeField] float dropDistance = 2;
	[SerializeField] float maxDropTime = 20;
	[SerializeField] float flySpeed = 8;
	[SerializeField] float rotationSpeed = 3;
	[SerializeField] AI_State stoneDroppedState;

	AI_StateMachine_StoneBird stoneBirdSM;

	public float DropStoneTimer { get; set; }

	public bool HasStone => stoneModel.activeSelf;

	protected override void Awake()
	{
		base.Awake();

		stoneBirdSM = stateMachine as AI_StateMachine_StoneBird;
	}

	public override void EnterState()
	{
		base.EnterState();

		DropStoneTimer = 0;
		SetStoneModelState(true);
		stateMachine.movement.SetMovementType(MovementType.Translate);
	}

	public override void ExitState()
	{
		base.ExitState();

		if (HasStone)
		{
			Instantiate(stonePrefab, stoneModel.transform.position, stoneModel.transform.rotation);
			SetStoneModelState(false);
		}
	}

	public override void UpdateState()
	{
		base.UpdateState();

		if (!Dravelin_Network.IsHost) return;

		if (stoneBirdSM.target == null)
		{
			stoneBirdSM.target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
			if (stoneBirdSM.target == null) return;
		}

		Vector3 dropPoint = stoneBirdSM.target.transform.position + Vector3.up * flyHeight;
		stateMachine.movement.MoveLook_Translate(stateMachine.transform, dropPoint, flySpeed, rotationSpeed);

		DropStoneTimer += Time.deltaTime;
		if (DropStoneTimer >= maxDropTime || stateMachine.transform.position.DistanceXZ(dropPoint) <= dropDistance)
		{
			stateMachine.ChangeState(stoneDroppedState);
		}
	}

	public void SetStoneModelState(bool hasStone)
	{
		stoneModel.SetActive(hasStone);
		stoneBirdSM.animController.SetBool("HasStone", hasStone);
	}

	public override RGD_AI_State SaveState()
	{
		return new RGD_Stonebird_DropStone(this);
	}
}
