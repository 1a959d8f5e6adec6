/*
 * Host-only chase for the boar. Without a target it takes the closest player and waits a frame. If
 * the target is in range with clear sight and a reachable navmesh point near it, the boar switches
 * to chargeChannelState. Out of range, it chases while that point is reachable. An unreachable
 * target sends it to runAwayState.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Boar-specific chase state, which adds vision check
/// </summary>
public class AI_State_Boar_Chase : AI_State_Chase
{
	[SerializeField] AI_State chargeChannelState;
	[SerializeField] AI_State runAwayState;

	AI_StateMachine_Boar boarSM;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
        boarSM = stateMachine as AI_StateMachine_Boar;
    }

	public override void UpdateState()
	{
		if(Dravelin_Network.IsHost)
		{
			if(boarSM.enemyTarget == null)
			{
				boarSM.enemyTarget = Helper.ClosestPlayerToPoint(boarSM.transform.position, false);
				return;
			}

			if(IsInRangeOfPoint(boarSM.enemyTarget.transform.position))
			{
                
                // With the navmesh agent disabled, an in-range target causes neither a transition
                // nor a chase this frame.
                if (stateMachine.movement.agent.enabled)
                {
                    // The path test targets the helper's nearest navmesh point to the target, with
                    // a search value of 4, rather than the raw position.
                    if (stateMachine.movement.IsValidNavmeshPath(
                        Helper.GetClosestPointOnNavMesh(boarSM.enemyTarget.transform.position, 4)))
                    {
                        boarSM.ChangeState(chargeChannelState);
                        return;
                    }

                    boarSM.ChangeState(runAwayState);
                }
				
			}
			else
			{
                if (stateMachine.movement.IsValidNavmeshPath(
                        Helper.GetClosestPointOnNavMesh(boarSM.enemyTarget.transform.position, 4)))
                {
                    Chase(boarSM.enemyTarget ,boarSM.enemyTarget.transform.position);
                    return;
                }

                boarSM.ChangeState(runAwayState);

			}
		}
	}

	protected override bool IsInRangeOfPoint(Vector3 point)
	{
		// Adds a line-of-sight test, on the obstruction layer and ignoring triggers, to the base
		// range check. A blocked target therefore counts as out of range and is chased instead.
		if(!base.IsInRangeOfPoint(point))
		{
			return false;
		}

		if(!Helper.HasClearVision(boarSM.transform.position, point, stateMachine.movement.obstructionLayer, QueryTriggerInteraction.Ignore))
		{
			return false;
		}

		return true;
	}
}
