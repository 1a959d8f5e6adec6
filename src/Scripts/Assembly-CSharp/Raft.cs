/*
 * Drives the raft's movement and its idle sound. On the host, Update eases a drift speed toward
 * its target. FixedUpdate turns that speed, open sails, motor wheels, steering wheels and anchors
 * into force and torque on the rigidbody, and this transform smoothly follows the body. Clients
 * skip the physics and ease the transform toward the position, yaw and velocity received through
 * SetNetworkProperties. In the always-anchored game mode, both loops return early and the raft
 * stays pinned to a point chosen three seconds after Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Raft : MonoBehaviour
{
	/// <summary>
	/// Threshold for Moving: on the host it is compared with the body's squared speed, on clients
	/// with the last received velocity.
	/// </summary>
	public float velocityLimit = 1.5f;

	[Space(10f)]
	[Tooltip("Max speed for the rigidbodys velocity")]
	public float maxVelocity = 5f;

	[Tooltip("Max speed for waterdrift, sail, motorwheels etc")]
	public float maxSpeed = 1.5f;

	[SerializeField]
	private float currentMovementSpeed = 1f;

	public float waterDriftSpeed = 1.5f;

	public float accelerationSpeed = 2f;

	public float deAccelerationSpeed = 1f;

	public float maxSteeringTorque = 100f;

	[SerializeField]
	private float networkLerpSpeed = 5f;

	[SerializeField]
	private float maxDistanceFromAnchorPoint = 5f;

	/// <summary>
	/// Number of anchors holding the raft; it is written only through AnchorCount, which keeps it
	/// at zero or above.
	/// </summary>
	private int _anchorCount;

	[SerializeField]
	private Rigidbody body;

	[SerializeField]
	private Buoyancy buoyancy;

	[FMODUnity.EventRef]
	[SerializeField]
	private string eventRef_anchored = string.Empty;

	[SerializeField]
	private FMODUnity.StudioEventEmitter eventEmitter_idle;

	/// <summary>
	/// Eased by ControlSpeed toward waterDriftSpeed while free and toward zero while anchored; zero
	/// means FixedUpdate adds no propulsion.
	/// </summary>
	private float speed;

	private Dravelin_Network network;

	/// <summary>
	/// Latest host position; its y is ignored because Update takes the height from buoyancy.
	/// </summary>
	private Vector3 networkPosition;

	private float networkYRot;

	/// <summary>
	/// Horizontal movement direction between the last host FixedUpdate and this frame; it is
	/// normalized before y is zeroed, so it can be shorter than one.
	/// </summary>
	public static Vector3 direction = new Vector3(0f, 0f, 1f);

	private float networkVelocity;

	private Network_Player localPlayer;

	private Vector3 previousPosition;

	private Vector3 moveDirection;

	/// <summary>
	/// Point an anchored raft is pulled back to; it is set when the first anchor is added and after
	/// loading.
	/// </summary>
	private Vector3 anchorPosition;

	private Vector3 creativeTargetPos;

	public bool IsAnchored
	{
		get
		{
			return AnchorCount > 0;
		}
	}

	public int AnchorCount
	{
		get
		{
			return _anchorCount;
		}
		private set
		{
			// Negative values clamp to zero, so removing more anchors than were added leaves the
			// count at zero.
			_anchorCount = Mathf.Clamp(value, 0, int.MaxValue);
		}
	}

	public Vector3 Velocity
	{
		get
		{
			return body.velocity;
		}
	}

	public Vector3 VelocityDirection
	{
		get
		{
			return body.transform.InverseTransformDirection(Velocity);
		}
	}

	public bool Moving
	{
		get
		{
			// Only the host applies forces to the body, so clients rely on the velocity sent by
			// the host.
			if (network == null || Dravelin_Network.IsHost)
			{
				return Velocity.sqrMagnitude > velocityLimit;
			}
			return networkVelocity > velocityLimit;
		}
	}

	private void Awake()
	{
		ComponentManager<Raft>.Value = this;
	}

	private void Start()
	{
		SaveAndLoad.LoadComplete += OnLoadComplete;
		WorldShiftManager.OnWorldShift += OnWorldShift;
		network = ComponentManager<Dravelin_Network>.Value;
		localPlayer = network.GetLocalPlayer();
		BlockCreator.PlaceBlockCallStack += BlockCreator_PlaceBlockCallStack;
		eventEmitter_idle.Play();
		// LateStart runs once, three seconds later, to pin the raft in the always-anchored mode.
		Invoke("LateStart", 3f);
	}

	private void LateStart()
	{
		if (GameModeValueManager.GetCurrentGameModeValue().raftSpecificVariables.isRaftAlwaysAnchored)
		{
			// Keeps the current horizontal position but fixes the height at 0.4.
			creativeTargetPos = new Vector3(base.transform.position.x, 0.4f, base.transform.position.z);
			base.transform.localPosition = creativeTargetPos;
		}
	}

	private void OnDestroy()
	{
		eventEmitter_idle.Stop();
		WorldShiftManager.OnWorldShift -= OnWorldShift;
		SaveAndLoad.LoadComplete -= OnLoadComplete;
		BlockCreator.PlaceBlockCallStack -= BlockCreator_PlaceBlockCallStack;
	}

	private void Update()
	{
		if (GameModeValueManager.GetCurrentGameModeValue().raftSpecificVariables.isRaftAlwaysAnchored)
		{
			// Snaps back only when the raft has drifted 0.2 units or more, so small movement is
			// tolerated.
			if (Vector3.Distance(base.transform.position, creativeTargetPos) >= 0.2f)
			{
				base.transform.localPosition = creativeTargetPos;
			}
			return;
		}
		// Nothing moves until the world has arrived from the host or a new game is running.
		if (!Dravelin_Network.WorldHasBeenRecieved && !GameManager.IsInNewGame)
		{
			return;
		}
		Vector3 vector = body.transform.position - previousPosition;
		direction = vector.normalized;
		direction.y = 0f;
		if (!Dravelin_Network.IsHost)
		{
			Vector3 to = networkPosition;
			// Exponential ease toward the host pose: at lerp speed 5 and 60 fps, each frame closes
			// about 8 percent of the gap (5/60 ≈ 0.083).
			Vector3 position = Vector3.Lerp(base.transform.position, to, Time.deltaTime * networkLerpSpeed);
			position.y = buoyancy.CenterPointY;
			Vector3 eulers = new Vector3(0f, Mathf.LerpAngle(base.transform.eulerAngles.y, networkYRot, Time.deltaTime * networkLerpSpeed), 0f);
			base.transform.SetPositionAndRotation(position, Quaternion.Euler(eulers));
			body.transform.SetPositionAndRotation(base.transform.position, base.transform.rotation);
		}
		else
		{
			// Speed is eased per frame here and then consumed as force in FixedUpdate.
			ControlSpeed();
			Vector3 position2 = Vector3.Lerp(base.transform.position, body.transform.position, Time.deltaTime * 5f);
			// Only the body's yaw is copied, so pitch and roll of the physics body never tilt this
			// transform.
			base.transform.SetPositionAndRotation(position2, Quaternion.Euler(0f, body.transform.eulerAngles.y, 0f));
		}
		eventEmitter_idle.SetParameter("roughness", WaterRoughnessManager.Roughness);
		if (localPlayer == null)
		{
			localPlayer = network.GetLocalPlayer();
		}
		else if (localPlayer.PersonController.HasRaftAsParent)
		{
			if (eventEmitter_idle.transform.parent != localPlayer.transform)
			{
				eventEmitter_idle.transform.SetParent(localPlayer.transform);
			}
			Vector3 position3 = localPlayer.transform.position;
			position3.y = 0f;
			eventEmitter_idle.transform.position = position3;
		}
		else
		{
			if (eventEmitter_idle.transform.parent != base.transform)
			{
				eventEmitter_idle.transform.SetParent(base.transform);
			}
			// Otherwise the sound sits at the foundation nearest the player, or at the raft origin
			// if there is none.
			Block block = BlockCreator.ClosestFoundationToPosition(localPlayer.transform.position, getRamps: false);
			if (block != null)
			{
				eventEmitter_idle.transform.position = block.transform.position;
			}
			else if (eventEmitter_idle.transform.localPosition != Vector3.zero)
			{
				eventEmitter_idle.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void FixedUpdate()
	{
		if (!Dravelin_Network.IsHost)
		{
			return;
		}
		if (GameModeValueManager.GetCurrentGameModeValue().raftSpecificVariables.isRaftAlwaysAnchored)
		{
			return;
		}
		if (!Dravelin_Network.WorldHasBeenRecieved && !GameManager.IsInNewGame)
		{
			return;
		}
		if (!IsAnchored)
		{
			if (speed != 0f)
			{
				moveDirection = Vector3.forward;
				// A non-zero motor direction replaces the sail contribution entirely.
				bool flag = RaftVelocityManager.MotorDirection != Vector3.zero;
				if (!flag)
				{
					List<Sail> allSails = Sail.AllSails;
					Vector3 vector = Vector3.zero;
					for (int i = 0; i < allSails.Count; i++)
					{
						Sail sail = allSails[i];
						if (sail.open)
						{
							vector += sail.GetNormalizedDirection();
						}
					}
					// For a backward sail sum that is mostly sideways (|x| > 0.7), all forward
					// push is dropped, so a sum of (1,0,-0.5) gives a moveDirection of (1,0,0).
					// Otherwise the backward part is set to -0.8, so a sum of (0,0,-1) gives a
					// moveDirection of (0,0,0.2).
					if (vector.z < 0f)
					{
						if (Mathf.Abs(vector.x) > 0.7)
						{
							vector.z = (moveDirection.z = 0f);
						}
						else
						{
							vector.z = -0.8f;
						}
					}
					moveDirection += vector;
				}
				else
				{
					moveDirection = RaftVelocityManager.MotorDirection;
				}
				// Drift speed is the floor: a motor speed that is halved for weak wheels, or is
				// simply lower, is raised back to it. The result is then capped at maxSpeed.
				currentMovementSpeed = speed;
				if (flag)
				{
					currentMovementSpeed = RaftVelocityManager.motorSpeed;
					if (RaftVelocityManager.MotorWheelWeightStrength == MotorWheel.WeightStrength.Weak)
					{
						currentMovementSpeed *= 0.5f;
					}
					if (currentMovementSpeed < speed)
					{
						currentMovementSpeed = speed;
					}
				}
				if (speed != 0f)
				{
					if (currentMovementSpeed > maxSpeed)
					{
						currentMovementSpeed = maxSpeed;
					}
					// Limiting the length to one keeps stacked sails from adding force beyond
					// currentMovementSpeed.
					moveDirection = Vector3.ClampMagnitude(moveDirection, 1f);
					body.AddForce(moveDirection * currentMovementSpeed);
				}
			}
			List<SteeringWheel> steeringWheels = RaftVelocityManager.steeringWheels;
			float num = 0f;
			foreach (SteeringWheel item in steeringWheels)
			{
				num += item.SteeringRotation;
			}
			// The summed wheel input is clamped to [-1, 1] and read as degrees; tan(1°) ≈ 0.0175
			// times the default 100 gives about 1.75 as the largest yaw acceleration.
			num = Mathf.Clamp(num, -1f, 1f);
			if (num != 0f)
			{
				Vector3 force = new Vector3(0f, Mathf.Tan((float)Math.PI / 180f * num), 0f) * maxSteeringTorque;
				body.AddTorque(force, ForceMode.Acceleration);
			}
		}
		else
		{
			float num2 = base.transform.position.DistanceXZ(anchorPosition);
			// At three times the allowed radius (15 by default), the anchor point moves to the
			// raft instead of pulling it back.
			if (num2 >= maxDistanceFromAnchorPoint * 3f)
			{
				anchorPosition = base.transform.position;
			}
			// Between the radius and three times the radius, a constant force of 2 pulls
			// horizontally toward the anchor point.
			if (num2 > maxDistanceFromAnchorPoint)
			{
				Vector3 toAnchor = anchorPosition - base.transform.position;
				toAnchor.y = 0f;
				body.AddForce(toAnchor.normalized * 2f);
			}
		}
		if (body.velocity.sqrMagnitude > maxVelocity)
		{
			body.velocity = Vector3.ClampMagnitude(body.velocity, maxVelocity);
		}
		eventEmitter_idle.SetParameter("velocity", body.velocity.sqrMagnitude / maxVelocity);
		previousPosition = body.transform.position;
	}

	private void OnDrawGizmos()
	{
	}

	private void OnWorldShift(Vector3 shift)
	{
		// Every world position tied to the raft moves by the same offset, so their relative layout
		// is unchanged.
		body.transform.position -= shift;
		base.transform.position -= shift;
		anchorPosition -= shift;
		GameManager.Singleton.buoyancy.transform.position -= shift;
		GameManager.Singleton.raftFollowParent.position -= shift;
		GameManager.Singleton.water.transform.position -= shift;
		if (!Dravelin_Network.IsHost)
		{
			// The lerp target is reset, because the old target is still in pre-shift coordinates.
			networkPosition = base.transform.position;
		}
	}

	private void OnLoadComplete()
	{
		anchorPosition = base.transform.position;
	}

	private void BlockCreator_PlaceBlockCallStack(Block block, Network_Player playerNetwork, bool replicating, int hotSlotIndex)
	{
		// Example: 125 foundations give a size parameter of 0.5.
		eventEmitter_idle.SetParameter("size", (float)BlockCreator.FoundationCount / 250f);
	}

	public void AddAnchor(bool playSound, GameObject soundParent = null)
	{
		AnchorCount++;
		// Only the first anchor records the hold point; further anchors keep it.
		if (AnchorCount == 1)
		{
			anchorPosition = base.transform.position;
		}
		if (playSound && IsAnchored)
		{
			FMODUnity.RuntimeManager.PlayOneShotAttached(eventRef_anchored, (!(soundParent == null)) ? soundParent : base.gameObject);
		}
	}

	public void RemoveAnchor(int removeAnchorCount = 1)
	{
		AnchorCount -= removeAnchorCount;
	}

	public void AddForce(Vector3 direction, float force, ForceMode forceMode, bool forceThroughAnchor = false)
	{
		// Outside forces apply only on the host and, unless forceThroughAnchor is set, only while
		// the raft is not anchored; the vertical part is dropped.
		if ((forceThroughAnchor || !IsAnchored) && Dravelin_Network.IsHost)
		{
			direction.y = 0f;
			body.AddForce(direction * force, forceMode);
		}
	}

	private void ControlSpeed()
	{
		if (IsAnchored)
		{
			// With the defaults, decay is 1 per second, so speed falls from 1.5 to zero in 1.5 s;
			// acceleration of 2 per second takes it from zero to 1.5 in 0.75 s.
			speed = Mathf.MoveTowards(speed, 0f, Time.deltaTime * deAccelerationSpeed);
		}
		else
		{
			speed = Mathf.MoveTowards(speed, waterDriftSpeed, Time.deltaTime * accelerationSpeed);
		}
	}

	public void SetNetworkProperties(Message_Raft msg)
	{
		if (!(base.transform == null))
		{
			// Height stays zero here, since Update replaces it with the buoyancy height.
			networkPosition = new Vector3(msg.PositionX, 0f, msg.PositionZ);
			networkYRot = msg.RotationY;
			networkVelocity = msg.Velocity;
			eventEmitter_idle.SetParameter("velocity", networkVelocity / maxVelocity);
		}
	}
}
