/*
 * Makes the host flee from the closest player toward a navmesh point on the far side of the boar.
 * It ends on arrival in reachTargetState, or in seePlayerState when a player comes within
 * distanceToDetectPlayer. EnterState picks the point and switches every peer to navmesh movement
 * at movementSpeed. ExitState sets the movement type to None and restores the default speed.
 * UpdateState picks a new point whenever the navmesh move reports failure.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// State used mostly only for fear states, where a stateMachine is fleeing the player
/// </summary>
public class AI_State_Runaway : AI_State
{
	[SerializeField] float runawayMinDistance = 20;
	[SerializeField] float runawayMaxDistance = 35;

	/// <summary>
	/// Vector3.zero is treated as having no point, and UpdateState then leaves straight for
	/// reachTargetState.
	/// </summary>
	Vector3 runToTargetPoint = Vector3.zero;

	/// <summary>
	/// Distance the stateMachine must be from runToTargetPoint to run again
	/// </summary>
	[SerializeField] float targetPointDistance = 2;
	[SerializeField] AI_State reachTargetState;
	[SerializeField] AI_State seePlayerState;

	/// <summary>
	/// Distance that the stateMachine needs confirmation a target is close to prematurely exit, by default will not exit this state
	/// </summary>
	[SerializeField] float distanceToDetectPlayer;
	[SerializeField] float movementSpeed = 6;
	[SerializeField] float navmeshSnapDistance = 3;

	private void OnDrawGizmos()
	{
		if(active)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(runToTargetPoint, 0.5f);

			Gizmos.color = Color.white;
			Gizmos.DrawLine(stateMachine.transform.position, runToTargetPoint);
		}
	}

	public override void EnterState()
	{
		base.EnterState();

		if (Dravelin_Network.IsHost)
		{
			Vector3 nextPoint = CalculateRunToPoint();

			runToTargetPoint = Helper.GetClosestPointOnNavMeshInDirectionTo(stateMachine.transform.position,
				nextPoint,
				0,
				1,
				navmeshSnapDistance);

		}

		if (stateMachine.movement != null)
        {
			stateMachine.movement.SetMovementType(MovementType.NavmeshAgent);
			stateMachine.movement.SetMovementSpeed(movementSpeed,true);
			stateMachine.movement.SetRotationSpeed(stateMachine.movement.defaultRotationSpeed,true);
		}

		
	}

    public override void ExitState()
    {
        base.ExitState();

		if(stateMachine.movement != null)
		{
			stateMachine.movement.SetMovementType(MovementType.None);
			stateMachine.movement.SetMovementSpeed(stateMachine.movement.defaultMovementSpeed,true);
		}
    }

    public override void UpdateState()
	{
		base.UpdateState();

		if (!Dravelin_Network.IsHost) return;

		if(runToTargetPoint == Vector3.zero)
        {
			stateMachine.ChangeState(reachTargetState);
			return;
        }

		// A false result from MoveLook_Navmesh makes UpdateState pick a fresh point directly,
		// without the direction helper; that point is used from the next frame.
		if(!stateMachine.movement.MoveLook_Navmesh(runToTargetPoint,stateMachine.movement.MovementSpeed))
        {
			runToTargetPoint = CalculateRunToPoint();
			return;
		}
			
		if (Vector3.Distance(stateMachine.transform.position, runToTargetPoint) < targetPointDistance)
		{
			stateMachine.ChangeState(reachTargetState);
			return;
		}

		// Without seePlayerState, the boar leaves this state only on arrival.
		if(seePlayerState != null)
		{
			Network_Player target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, distanceToDetectPlayer,false);

			if (target)
			{
				// Under navmesh movement, a nearby player counts only if the enabled agent has a
				// path to them; every other listed type switches on distance alone.
				switch(stateMachine.movement.movementType)
				{

					case MovementType.NavmeshAgent:
						if(stateMachine.movement.agent.enabled && stateMachine.movement.IsValidNavmeshPath(target, false))
							stateMachine.ChangeState(seePlayerState);
						break;
					case MovementType.Translate:
					case MovementType.CharacterController:
					case MovementType.None:
							stateMachine.ChangeState(seePlayerState);
							break;
				}
			}
		}
	}

	Vector3 CalculateRunToPoint()
	{
		Network_Player target = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);

		if (target != null)
		{

			// This points away from the player. For example, a boar at (10,0,0) and a player at
			// (4,0,0) give (6,0,0), normalized to (1,0,0); a roll of 25 puts the flee point at
			// (35,0,0) before scattering.
			Vector3 distanceDelta = stateMachine.transform.position - target.transform.position;
			Vector3 fleeToPoint = stateMachine.transform.position + distanceDelta.normalized * UnityEngine.Random.Range(
				runawayMinDistance, runawayMaxDistance);


			return GetRandomTargetPoint(fleeToPoint,5);

		}

		// When chosen from UpdateState, this point is already within targetPointDistance, so the
		// next successful move ends the state.
		return stateMachine.transform.position;
	}

	Vector3 GetRandomTargetPoint(Vector3 center, float radius)
	{
		// Scatters the center by up to radius units in a sphere, then asks for the nearest navmesh
		// point with radius + 5 as the search value, which is 10 for a radius of 5.
		return Helper.GetClosestPointOnNavMesh(center + UnityEngine.Random.insideUnitSphere * radius, radius + 5);
	}
}
