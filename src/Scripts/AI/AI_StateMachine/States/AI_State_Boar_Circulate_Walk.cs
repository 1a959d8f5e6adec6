/*
 * Circles the boar around its spawn and watches for players and damage. PlayerIsWithinRange
 * targets the first living player within playerDistance whose position, one unit lower, the
 * enabled agent can reach. The host-only damage handler acts only while this state is current and
 * the boar is alive and not fearless. It targets the closest player and goes to damageTakenState,
 * or to runAwayState when there is no path or no agent.
 */
using UnityEngine;
using UnityEngine.AI;

public class AI_State_Boar_Circulate_Walk : AI_State_CirculateSpawn
{
	[SerializeField] AI_State damageTakenState;
	[SerializeField] AI_State runAwayState;

	AI_StateMachine_Boar boarSM;

	protected override void Start()
	{
		base.Start();

		boarSM = stateMachine as AI_StateMachine_Boar;

		if (Dravelin_Network.IsHost)
		{
			boarSM.networkBehaviour.networkEntity.OnDamageTakenEvent += OnDamageTaken;
		}
	}

	protected override bool PlayerIsWithinRange()
	{
		if (GameModeValueManager.GetCurrentGameModeValue().boarVariables.isTame) return false;

		if (users != null)
		{
			foreach (Network_Player user in users.Values)
			{
				if (user == null) continue;
				if (user.PlayerScript.IsDead) continue;

				Vector3 distance2 = boarSM.transform.position;
				Vector3 distance1 = user.transform.position;

				if (Vector3.Distance(distance2, distance1) <= playerDistance)
				{
					if (!boarSM.movement.agent.enabled)
					{
						continue;
					}

					// check if there is a valid navmesh path to the target
					if (!boarSM.movement.IsValidNavmeshPath(distance1 + Vector3.down))
					{
						continue;
					}

					boarSM.enemyTarget = user;
					
					return true;
				}
			}
		}

		return false;
	}

	void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		if (boarSM.currentState != this)
		{
			return;
		}

		if (boarSM.IsStillAlive())
		{
			if (!boarSM.IsCurrentlyFearless)
			{
				boarSM.enemyTarget = Helper.ClosestPlayerToPoint(boarSM.transform.position, false);

				if (boarSM.enemyTarget != null)
				{
					if (boarSM.movement.agent.enabled)
					{
						// check if there is a valid navmesh path to the target
						if (!boarSM.movement.IsValidNavmeshPath(boarSM.enemyTarget.transform.position))
						{
							RunAway();
							return;
						}

						boarSM.ChangeState(damageTakenState);
					}
					else
					{
						// With the agent disabled there is no path check, so a hit always ends in
						// runAwayState.
						RunAway();
					}
				}

			}
		}
	}

	void RunAway()
	{
		boarSM.ChangeState(runAwayState);
	}
}
