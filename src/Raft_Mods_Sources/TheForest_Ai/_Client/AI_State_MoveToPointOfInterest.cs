/*
 * Heads toward an object of interest found once on entry and hands off to nextState when there is
 * no object, it is too far, it is inactive, or it has been reached. The movement type in use on
 * entry is put back on exit.
 */
using UnityEngine;

public class AI_State_MoveToPointOfInterest : AI_State
{
	[SerializeField] private ObjectOfInterestType interestType;
	public MovementType movementType;
	public float movementSpeed;
	public float distanceToReachPoint = 2f;
	public AI_State nextState;
	public float maxDistanceValidPoint = 1000f;
	private Transform targetPoint;
	private MovementType enterMovementType;

	public override void EnterState()
	{
		base.EnterState();
		// The target is looked up only on entry; a null result makes the first update switch
		// states at once.
		targetPoint = FindObjectOfInterest(interestType);
		enterMovementType = stateMachine.movement.movementType;
		stateMachine.movement.SetMovementType(movementType);
	}

	public override void UpdateState()
	{
		base.UpdateState();
		if (targetPoint != null)
		{
			// The validity check uses the root transform, while the arrival check below measures
			// from the model.
			if (Vector3.Distance(targetPoint.position, stateMachine.transform.position) > maxDistanceValidPoint)
			{
				stateMachine.ChangeState(nextState);
			}
			else if (!targetPoint.gameObject.activeInHierarchy || Vector3.Distance(stateMachine.movement.model.position, targetPoint.position) <= distanceToReachPoint)
			{
				stateMachine.ChangeState(nextState);
			}
			else
			{
				stateMachine.movement.MoveLook_Navmesh(targetPoint.position, movementSpeed);
			}
		}
		else
		{
			stateMachine.ChangeState(nextState);
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		stateMachine.movement.SetMovementType(enterMovementType);
	}

	private Transform FindObjectOfInterest(ObjectOfInterestType type)
	{
		return ObjectManager.GetObjectOfInterest(type);
	}
}
