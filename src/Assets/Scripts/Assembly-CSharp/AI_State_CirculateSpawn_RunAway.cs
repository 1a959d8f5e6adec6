/*
 * Circulates like its base and reacts to hits. It subscribes to the entity's damage event in Start
 * and unsubscribes in Destroy. While this state is active and the entity is alive, a hit switches
 * to damageTakenState if a closest player exists and, for navmesh movement, that player is
 * reachable by path.
 */
using UnityEngine;

public class AI_State_CirculateSpawn_RunAway : AI_State_CirculateSpawn {
	[SerializeField] private Network_Entity networkEntity;
	[SerializeField] private AI_State damageTakenState;
	[SerializeField] private AI_State runAwayState;

	protected override void Start()
	{
		base.Start();

		// networkEntity must be assigned, as it is subscribed to without a null check.
		networkEntity.OnDamageTakenEvent += OnDamageTaken;
	}

	protected override void Destroy()
	{
		base.Destroy();

		if (networkEntity != null) {
			networkEntity.OnDamageTakenEvent -= OnDamageTaken;
		}
	}

	private void OnDamageTaken(float damage, Vector3 hitpoint, Vector3 hitNormal, EntityType damageType)
	{
		if (!active || networkEntity.IsDead)
			return;

		Network_Player player = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
		
		if (player != null) {
			// Switches on the movement component's current type; types not listed, such as the
			// rigidbody ones, ignore the hit.
			switch (stateMachine.movement.movementType) {
				case MovementType.NavmeshAgent:
					if (stateMachine.movement.agent.enabled &&
					    stateMachine.movement.IsValidNavmeshPath(player.transform.position)) {
						stateMachine.ChangeState(damageTakenState);
					}
					break;
				case MovementType.Translate:
				case MovementType.CharacterController:
				case MovementType.None:
					stateMachine.ChangeState(damageTakenState);
					break;
			}
		}
	}
}
