/*
 * Wanders an AI around a home point on the host. Each update it moves toward a random target
 * within a radius band around that point, picks a new one on arrival or when a navmesh move fails,
 * and hands off to another state once a living player comes close. The home point is the assigned
 * spawn transform if there is one; otherwise it is a position taken in Awake, which Start may
 * replace with the connected spawner's position. Targets come from GetValidTargetPoint, which
 * retries GetRandomTargetPoint under height and reachability checks; subclasses override it and
 * the player check. Vector3.zero stands for "no target yet".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class AI_State_CirculateSpawn : AI_State
{
	/// <summary>
	/// Range in world units within which a living player triggers the switch to nextState.
	/// </summary>
	[SerializeField] protected float playerDistance = 1;
	/// <summary>
	/// A target counts as reached once the AI is closer to it than this.
	/// </summary>
	[SerializeField] protected float pointDistance = 0.5f;
	[SerializeField] protected float circulationRadius = 1;
	/// <summary>
	/// Largest vertical gap allowed between the AI and a target; random points are clamped to this
	/// band and candidates outside it are rejected.
	/// </summary>
	[SerializeField] protected float heightDifference = 15;
	[SerializeField] protected float targetMovementSpeed = 1;
	/// <summary>
	/// State entered when PlayerIsWithinRange succeeds; when null, players are never checked.
	/// </summary>
	[SerializeField] protected AI_State nextState;
	[SerializeField] private bool useVisionToPlayer;
	/// <summary>
	/// If set, reaching a target switches to this state instead of choosing another point.
	/// </summary>
	[SerializeField] private AI_State reachedPointState;
	[SerializeField] private bool findNewTargetPointAtStart = false;

	[SerializeField]
	protected Transform spawnPoint;
	/// <summary>
	/// Lower bound of the random radius; with this at 0 and circulationRadius at 1, offsets fall
	/// anywhere within 1 unit of the home point.
	/// </summary>
	[SerializeField] protected float circulationRadiusMin;
	[SerializeField] protected MovementType movementType;
	/// <summary>
	/// Candidates tried by the base GetValidTargetPoint before it gives up and returns an unchecked
	/// draw.
	/// </summary>
	[SerializeField] protected int attemptsToFindPoint = 15;
	/// <summary>
	/// Remote players taken from the network component in Start; if that component is absent this
	/// stays null and no player is ever in range.
	/// </summary>
	protected Dictionary<CSteamID, Network_Player> users;
	protected Vector3 targetPoint;
	Vector3 startPosition;

	/// <summary>
	/// Home point: the spawn transform's live position when one is assigned, otherwise
	/// startPosition.
	/// </summary>
	public Vector3 SpawnPointPosition { 
		get 
		{
			if (spawnPoint == null)
			{
				return startPosition;
			}
			return spawnPoint.position;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Captured before Start so that a home point exists even without a spawner.
		startPosition = transform.position;
	}

	protected override void Start()
	{
		base.Start();

		if (ComponentManager<Dravelin_Network>.Value != null)
		{
			users = ComponentManager<Dravelin_Network>.Value.remoteUsers;
		}

		// If the AI is tied to a spawner, its position replaces the one taken in Awake.
		if (stateMachine != null)
		{
			AI_NetworkBehaviour aiNetwork = stateMachine.GetComponent<AI_NetworkBehaviour>();

			if (aiNetwork != null)
			{
				if (aiNetwork.connectedSpawner != null)
				{
					startPosition = aiNetwork.connectedSpawner.transform.position;
				}
			}
		}

		// An inspector-assigned spawnPoint is kept; only an empty one is filled from the spawner's
		// reference point.
		if (spawnPoint == null)
		{
			AI_NetworkBehaviour aiNetwork = stateMachine.GetComponent<AI_NetworkBehaviour>();
			if (aiNetwork != null)
			{
				if (aiNetwork.connectedSpawner != null && aiNetwork.connectedSpawner.referencePoint != null)
				{
					spawnPoint = aiNetwork.connectedSpawner.referencePoint;
				}
			}
		}
	}

	public override void UpdateState()
	{
		// Movement and state switching run on the host only.
		if (Dravelin_Network.IsHost) {
			Circulate ();
			if (nextState != null && PlayerIsWithinRange())
			{
				stateMachine.ChangeState (nextState);
			}
		}
	}

	/// <summary>
	/// The movement type is set on every peer, but targets are chosen only on the host.
	/// </summary>
	public override void EnterState()
	{
		base.EnterState ();
		stateMachine.movement.SetMovementType (movementType);
		if (Dravelin_Network.IsHost) {

			// Without the flag and without an enabled agent, the old target is kept; Circulate
			// still picks one later if targetPoint is zero.
			if (findNewTargetPointAtStart || (stateMachine.movement.agent != null && stateMachine.movement.agent.enabled)) {
				targetPoint = GetValidTargetPoint ();
			}
		}
	}

	public override void OnWorldShift(Vector3 shift)
	{
		base.OnWorldShift(shift);

		// Plain stored vectors move with the world shift only when no spawn transform is used.
		if (spawnPoint == null)
		{
			startPosition -= shift;
			targetPoint -= shift;
		}
	}

	/// <summary>
	/// Has no effect on SpawnPointPosition while a spawn transform is set.
	/// </summary>
	public void SetNewSpawnPoint(Vector3 newSpawnPoint)
	{
		this.startPosition = newSpawnPoint;
	}

	protected void Circulate()
	{
		if (movementType == MovementType.NavmeshAgent)
		{
			// Until the agent exists, is enabled and is on the mesh, navmesh AIs neither move nor
			// choose a target.
			if (stateMachine == null || stateMachine.movement == null || stateMachine.movement.agent == null || !stateMachine.movement.agent.enabled || !stateMachine.movement.agent.isOnNavMesh)
			{
				return;
			}
		}

		//If no target point was found for some reason, try and find one
		if (targetPoint == Vector3.zero)
		{
			// If the search still yields the zero marker, the AI skips movement for this frame.
			targetPoint = GetValidTargetPoint();
			if (targetPoint == Vector3.zero) return;
		}

		// Speed is moved toward targetMovementSpeed first, and the moves below use the resulting
		// MovementSpeed.
		stateMachine.movement.ChangeMovementSpeedTowards (targetMovementSpeed, 5);

		// Movement types without a case here do not move in this state.
		switch (movementType)
		{
			case MovementType.NavmeshAgent:
				// A failed navmesh move is treated as an unreachable target: a new one is picked
				// and the arrival check is skipped.
				if (!stateMachine.movement.MoveLook_Navmesh (targetPoint, stateMachine.movement.MovementSpeed)) {
					targetPoint = GetValidTargetPoint ();
					return;
				}
				break;
			case MovementType.Translate:
				stateMachine.movement.MoveLookObstruction_Translate(stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
				break;
			case MovementType.Translate_Simple:
				stateMachine.movement.MoveLook_Translate (stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
				break;
			case MovementType.Rigidbody_LookObstruction:
				stateMachine.movement.MoveLookObstruction_RigidBodyMove (stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed, stateMachine.rigid);
				break;
			case MovementType.GoldenRule:
				stateMachine.movement.GoldenRuleMovement (targetPoint, stateMachine.rigid, stateMachine.movement.MovementSpeed);
				break;
        }

		if (Vector3.Distance (stateMachine.transform.position, targetPoint) < pointDistance) 
		{
			if (reachedPointState != null) {
				stateMachine.ChangeState (reachedPointState);
			} else {
				targetPoint = GetValidTargetPoint ();
			}
			return;
		}
	}

	/// <summary>
	/// Players are scanned in dictionary order. The first living one within playerDistance that is
	/// also path-reachable (when moving by navmesh) decides the result. With vision on, its line of
	/// sight alone decides, so a blocked match returns false without trying the rest.
	/// </summary>
	protected virtual bool PlayerIsWithinRange()
	{
		if (users != null) {
			foreach (Network_Player user in users.Values) {
				if (user == null || user.PlayerScript.IsDead) continue;
				float distance = Vector3.Distance (stateMachine.transform.position, user.transform.position);
				if (distance <= playerDistance) {
					if (stateMachine.movement.movementType != MovementType.NavmeshAgent ||
					    stateMachine.movement.IsValidNavmeshPath (user, false)) {
						if (useVisionToPlayer) {
							// The vision check stops 0.5 units short of the player.
							return Helper.HasClearVision (
								base.transform.position,
								user.transform.position,
								LayerMasks.MASK_Obstruction,
								distance - 0.5f);
						} else {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	private bool HasDetectPlayerState()
	{
		return nextState != null;
	}

	/// <summary>
	/// A candidate within heightDifference passes if it has clear sight over 90% of its distance
	/// (Translate) or a valid navmesh path (NavmeshAgent). Other types never pass, so after all
	/// attempts they get a fresh draw that was never checked, as does every type when all
	/// candidates fail.
	/// </summary>
	protected virtual Vector3 GetValidTargetPoint()
	{
		Vector3 point = GetRandomTargetPoint();

		int attempts = 0;

		while (attempts < attemptsToFindPoint)
		{
			attempts++;

			//Check for vertical point height
			if (Mathf.Abs (stateMachine.transform.position.y - point.y) <= heightDifference) 
			{
				switch (movementType) 
				{
					case MovementType.Translate:
						Vector3 tDirection = point - stateMachine.transform.position;
						if (Helper.HasClearVision (
							stateMachine.transform.position,
							point,
							stateMachine.movement.obstructionLayer,
							tDirection.magnitude * 0.9f))
						{
							return point;
						}
						break;
					case MovementType.NavmeshAgent:
						if (stateMachine.movement.IsValidNavmeshPath(point)) {
							return point;
						}
						break;
				}
			} 

			point = GetRandomTargetPoint();
		}

		return point;
	}

	protected float GetCirculationRadius()
	{
		// This radius scales a point inside the unit sphere, so the actual offset can be shorter
		// than the value drawn.
		return UnityEngine.Random.Range (circulationRadiusMin, circulationRadius);
	}

	private Vector3 GetRandomTargetPoint()
	{
		const int findRadiusIncrement = 5;

		// Example: home at the origin, AI at y 10 and heightDifference 15 allow y from -5 to 25,
		// so an offset of (2,-3,1) stays as drawn.
		Vector3 point = SpawnPointPosition + UnityEngine.Random.insideUnitSphere * GetCirculationRadius();
		//Keep the height within range of the state machine's height
		point.y = Mathf.Clamp(point.y, stateMachine.transform.position.y-heightDifference, stateMachine.transform.position.y+heightDifference);

        if (movementType == MovementType.NavmeshAgent)
		{
			// Snaps the point to the nearest navmesh position within circulationRadius + 5, so a
			// point drawn off the mesh can still be used.
			point = Helper.GetClosestPointOnNavMesh(point, circulationRadius + findRadiusIncrement);
		}

		return point;
	}
}
