/*
 * Runs the boar's charge. On entry the host picks a navmesh point from the boar toward its target,
 * and each frame the boar is driven at it until it slides, times out or arrives. Entering also
 * arms the horn damage box and subscribes HitPlayerLocally, which asks for the local player to be
 * impaled on a hit. ExitState undoes the subscription, disarms the box, restores the movement
 * defaults and, on the host, releases any carried player. The slide state receives
 * chargeTargetPoint when the charge hands over to it.
 */
using UnityEngine;
using UnityEngine.AI;

public class AI_State_Boar_ChargeTowards : AI_State
{
	[SerializeField] float minChargeDistance = 20;
	[SerializeField] float maxChargeDistance = 35;

	/// <summary>
	/// The host chooses this in EnterState and may refresh it in UpdateState; it is also drawn as a
	/// red gizmo.
	/// </summary>
	Vector3 chargeTargetPoint = Vector3.zero;

	[SerializeField] float maxChargeDuration = 6;

	[SerializeField] float autoUpdateChargeTargettingDistance = 10;

	[SerializeField] float distanceToKeepCharging = 5;

	[Space(10)]
	[SerializeField] bool isFearlessInState = true;
	[SerializeField] float stateChargeSpeed = 20;
	[SerializeField] float stateChargeModelTurnRate = 10;
	[SerializeField] float stateNavAgentAngularSpeed = 120;
	[SerializeField] float stateNavAgentAcceleration = 50;
	[SerializeField] float distanceToPointStartSliding = 8;
	[SerializeField] float distanceToChargePointMinimum = 2;
	[SerializeField] MovementType chargeMovementType = MovementType.NavmeshAgent;

	[Space(10)]
	[SerializeField] AI_State chargeInterruptedState;
	[SerializeField] AI_State chargeDoneState;
	[SerializeField] AI_State_Boar_Slide boarSlideState;

	[Space(10)]
	[SerializeField] float navMeshCheckDistance = 0.5f;

	[SerializeField] float minimumInterupptChargePlayerToTargetDistance = 2;

	[Space(10)]
	[SerializeField] DamageBox hornDamageBox;

	[SerializeField] bool exitStateOnDamageBoxHit;

	// whether the target point is updated each frame, to match the target location
	[Space(10)]
	[SerializeField]
	bool isAutoUpdatingChargeTargetting;

	[SerializeField]
	bool keepChargingWhileCloseToTarget;

	NavMeshAgent agent;
	AI_StateMachine_Boar boarSM;
	AI_NetworkBehaviour_Boar boarNet;
	AI_Movement movement;

	/// <summary>
	/// Seconds spent in this state, compared with maxChargeDuration and reset to zero in ExitState.
	/// </summary>
	float chargeChannel;

	Network_Host network_Host;

	protected override void Awake()
	{
		base.Awake();

		boarSM = stateMachine as AI_StateMachine_Boar;
		boarNet = boarSM.networkBehaviour as AI_NetworkBehaviour_Boar;
		movement = boarSM.movement;
		agent = movement.agent;
	}

	protected override void Start()
	{
		base.Start();

		network_Host = ComponentManager<Network_Host>.Value;

	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(chargeTargetPoint, 2);
	}

	public override void EnterState()
	{
		base.EnterState();

		hornDamageBox.OnDamage += HitPlayerLocally;

		hornDamageBox.SetDamageBoxActive(true,false);

		// The fearless flag is cleared again in ExitState. The circulate states skip their damage
		// reactions while it is set.
		if (isFearlessInState)
		{
			boarSM.SetIsCurrentlyFearless(true, 1);
		}

		movement.SetMovementType(chargeMovementType);

		// Speed, turning and the charge point are set only on the host; other peers still arm the
		// damage box and play the charge sound.
		if (Dravelin_Network.IsHost)
		{
			movement.SetMovementSpeed(stateChargeSpeed, true);
			movement.SetRotationSpeed(stateChargeModelTurnRate, true);
			agent.angularSpeed = stateNavAgentAngularSpeed;
			agent.acceleration = stateNavAgentAcceleration;

			// Without a target there is nothing to aim at, so the state is left before a point is
			// computed and before the sound plays.
			if (boarSM.enemyTarget == null)
			{
				boarSM.ChangeState(chargeInterruptedState);
				return;
			}

			// The charge distance is rolled between minChargeDistance and maxChargeDistance, 20 to
			// 35 by default, and passed to the helper along with the direction toward the target's
			// feet.
			float distanceToTarget = UnityEngine.Random.Range(minChargeDistance, maxChargeDistance);

			chargeTargetPoint = Helper.GetClosestPointOnNavMeshInDirectionTo(boarSM.transform.position, boarSM.enemyTarget.FeetPosition,
				distanceToTarget,
				navMeshCheckDistance,2, NavCheckType.AFTER);

			// If the AFTER point has no valid path, it is recomputed with NavCheckType.BEFORE
			// using the same rolled distance.
			if(!movement.IsValidNavmeshPath(chargeTargetPoint))
			{
				chargeTargetPoint = Helper.GetClosestPointOnNavMeshInDirectionTo(boarSM.transform.position, boarSM.enemyTarget.FeetPosition,
				distanceToTarget,
				navMeshCheckDistance,2, NavCheckType.BEFORE);
			}
		}
		FMODUnity.RuntimeManager
			.PlayOneShotAttached(boarSM.eventRef_Charge, stateMachine.gameObject);
	}

	public override void ExitState()
	{
		base.ExitState();
		// Unsubscribing keeps horn hits in other states from running HitPlayerLocally, and stops
		// the next EnterState from adding a second handler.
		hornDamageBox.OnDamage -= HitPlayerLocally;
		chargeChannel = 0;

		if(movement != null)
		{
			movement.SetMovementType(MovementType.None);
			movement.SetMovementSpeed(movement.defaultMovementSpeed, true);
		}
		
		if(hornDamageBox != null)
		{
			hornDamageBox.SetDamageBoxActive(false,false);
		}
		

		if (boarSM != null && isFearlessInState)
		{
			boarSM.SetIsCurrentlyFearless(false, 0);
		}

		// This runs on every peer, but UnHookPlayer returns at once on clients.
		UnHookPlayer();
	}

	public override void UpdateState()
	{
		if (!Dravelin_Network.IsHost) return;

		// The target can be lost mid-charge; the machine then falls back to its default state
		// before any movement happens.
		if(boarSM.enemyTarget == null)
		{
			boarSM.ChangeState(boarSM.defaultState);
			return;
		}

		base.UpdateState();
		

		// The point follows the target only when the target's nearest navmesh point is within
		// autoUpdateChargeTargettingDistance of the boar, 10 by default. A target farther away
		// leaves the old point in place.
		if(isAutoUpdatingChargeTargetting && boarSM.enemyTarget != null)
		{
			Vector3 autoUpdatedChargePoint = Helper.GetClosestPointOnNavMesh(boarSM.enemyTarget.FeetPosition,
				autoUpdateChargeTargettingDistance);

			float distance = Vector3.Distance(boarSM.transform.position, autoUpdatedChargePoint);
			if (distance <= autoUpdateChargeTargettingDistance)
			{
				chargeTargetPoint = autoUpdatedChargePoint; 
			}
		}

		// Only None and NavmeshAgent move the boar here; with any other type it stays put while
		// the timer still runs.
		switch(chargeMovementType)
		{
			case MovementType.None:
				movement.MoveLookObstruction_Translate(
							boarSM.transform,
							chargeTargetPoint,
							movement.MovementSpeed,
							movement.RotationSpeed);
				break;
			case MovementType.NavmeshAgent:
				movement.MoveLook_Navmesh(chargeTargetPoint, movement.MovementSpeed);
				break;
		}
		

		chargeChannel += Time.deltaTime;

		// The boar slides when it is within distanceToPointStartSliding of the point and the
		// target is not standing near that point. For example, with the boar 7 away and the player
		// 3 from the point, 7 <= 8 and 3 is not < 2, so it slides. A player within 2 of the point
		// keeps the boar charging instead.
		if(!IsEnemyTargetCloseToChargePoint() && IsBoarWithinSlideRange())
		{
			boarSlideState.targetSlidePoint = chargeTargetPoint;
			stateMachine.ChangeState(boarSlideState);
			return;
		}

		// Either the time limit or coming within distanceToChargePointMinimum ends the charge,
		// unless KeepCharging lets it go on.
		if (IsChargeTimeLimitPassed() || IsTooCloseToChargePoint())
		{
			if (!KeepCharging())
			{
				stateMachine.ChangeState(chargeDoneState);
				return;
			}
		}
	}

	bool IsTooCloseToChargePoint()
	{
		float distanceToChargePoint = Vector3.Distance(boarSM.transform.position, chargeTargetPoint);

		if (distanceToChargePoint <= distanceToChargePointMinimum)
		{
			return true;
		}

		return false;
	}

	bool IsChargeTimeLimitPassed()
	{
		if(chargeChannel >= maxChargeDuration)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only when keepChargingWhileCloseToTarget is set and the target is alive, nearer
	/// than distanceToKeepCharging, and has a valid navmesh path; any other case ends the charge.
	/// </summary>
	bool KeepCharging()
	{
		if(keepChargingWhileCloseToTarget)
		{
			float distanceToTarget = Vector3.Distance(boarSM.transform.position, boarSM.enemyTarget.FeetPosition);

			if (!boarSM.enemyTarget.PlayerScript.IsDead &&
				distanceToTarget < distanceToKeepCharging &&
				movement.IsValidNavmeshPath(boarSM.enemyTarget, true))
			{
				return true;
			}
		}
		else 
		{ 
			return false; 
		}

		return false;
	}

	bool IsEnemyTargetCloseToChargePoint()
	{
		// Distance is taken from the target's transform here, not its FeetPosition.
		float distance = Vector3.Distance(boarSM.enemyTarget.transform.position, chargeTargetPoint);

		if (distance < minimumInterupptChargePlayerToTargetDistance)
		{
			return true;
		}

		return false;
	}

	bool IsBoarWithinSlideRange()
	{
		float distance = Vector3.Distance(boarSM.transform.position, chargeTargetPoint);

		if(distance <= distanceToPointStartSliding)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs on every peer where the horn registers a hit. Only the peer whose player was hit sends
	/// the impale message. The host starts carrying at once and notifies the others, while a client
	/// sends the request to the host.
	/// </summary>
	void HitPlayerLocally(Network_Player player)
	{
		FMODUnity.RuntimeManager
			.PlayOneShotSafe(boarSM.eventRef_ChargeHit, stateMachine.transform.position);

		if (boarSM.attachPlayer != null)
		{
			if (player.IsLocalPlayer)
			{
				Message_NetworkBehaviour_ID_SteamID msg = new Message_NetworkBehaviour_ID_SteamID(
							Messages.Boar_Impale_Player,
							(MonoBehaviour_Network)boarSM.networkBehaviour.Network.NetworkIDManager,
							boarSM.networkBehaviour.ObjectIndex,
							player.steamID);


				if(Dravelin_Network.IsHost)
				{
					boarSM.attachPlayer.StartCarryingPlayer(player, true);
					boarSM.networkBehaviour.Network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
				else
				{
					boarSM.networkBehaviour.Network.SendP2P(boarSM.networkBehaviour.Network.HostID, msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
				

			}
		}

		// Only the host changes state; with exitStateOnDamageBoxHit set, the first hit ends the
		// charge.
		if (Dravelin_Network.IsHost)
		{
			if (exitStateOnDamageBoxHit)
			{
				stateMachine.ChangeState(chargeDoneState);
				return;
			}
		}
	}

	void UnHookPlayer() 
	{
		// Host only: a carried player is released locally, and a depale message with that player's
		// steamID goes to the other peers.
		if (!Dravelin_Network.IsHost) return;

		if (boarSM.attachPlayer != null)
		{
			var attachedPlayer = boarSM.attachPlayer.carriedPlayer;

			if (attachedPlayer != null)
			{
				Message_NetworkBehaviour_ID_SteamID msg = new Message_NetworkBehaviour_ID_SteamID(
							Messages.Boar_Depale_Player,
							(MonoBehaviour_Network)boarSM.networkBehaviour.Network.NetworkIDManager,
							boarSM.networkBehaviour.ObjectIndex,
							attachedPlayer.steamID);

				boarSM.attachPlayer.StopCarryingPlayer(true);

				boarSM.networkBehaviour.Network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
	}
}
