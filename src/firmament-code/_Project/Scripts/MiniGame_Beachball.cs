/*
 * A local player charges a beach ball throw by holding LMB, with progress shown on the load
 * circle. Releasing with any charge builds a force from the camera's forward and right axes and
 * world up. When the player stands on the raft, the spawn point is stored in the raft's local
 * space. The host spawns the ball and broadcasts the initialize message. A client only sends the
 * message with SendP2P, and Throw(msg) is the entry point for such received messages. Both network
 * indices are allocated once by the thrower, so every peer registers the ball under the same IDs.
 */
using UnityEngine;

public class BeachBallThrower : MonoBehaviour
{
	[SerializeField] private ChargeMeter chargeMeter;

	[SerializeField] private Vector3 throwForceMultiplier = Vector3.one;

	[SerializeField] private MonoBehaviour_NetworkTick_Physics beachBallPrefab;

	private Network_Player playerNetwork;

	private CanvasHelper canvas;

	private void Awake()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	private void Start()
	{
		canvas = ComponentManager<CanvasHelper>.Value;
	}

	private void Update()
	{
		if (playerNetwork.IsLocalPlayer)
		{
			// Binoculars sets IsBusy while zooming, so charging pauses during zoom as well as
			// while a menu is open.
			if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy)
			{
				return;
			}

			if (MyInput.GetButton("LMB"))
			{
				chargeMeter.Charge();
				canvas.SetLoadCircle(chargeMeter.ChargeNormal);
			}
			else if (MyInput.GetButtonUp("LMB") && chargeMeter.ChargeNormal > 0)
			{
				// Each axis scales with charge. With charge 0.5 and multiplier (2,4,10) this gives
				// forward*5 + right*1 + up*2.
				Vector3 force = playerNetwork.Camera.transform.forward * (chargeMeter.ChargeNormal * throwForceMultiplier.z) +
				playerNetwork.Camera.transform.right * (chargeMeter.ChargeNormal * throwForceMultiplier.x) +
				Vector3.up * (chargeMeter.ChargeNormal * throwForceMultiplier.y);

				bool parentedToRaft = playerNetwork.PersonController.HasRaftAsParent;
				// The point is converted into the player's parent space so it stays valid on a
				// moving raft.
				Vector3 position = !parentedToRaft ? transform.position : playerNetwork.transform.parent.InverseTransformPoint(transform.position);
				var msg = new Message_NetworkBehaviour_Physics_Initialize(Messages.BeachBall_Initialize, playerNetwork, position, force, parentedToRaft, SaveAndLoad.GetUniqueObjectIndex(), NetworkUpdateManager.GetUniqueBehaviourIndex());

				if (Dravelin_Network.IsHost)
				{
					// The host spawns locally before telling the others.
					Throw(position, force, parentedToRaft, msg.physicsObjectIndex, msg.physicsBehaviourIndex);
					playerNetwork.Network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
				else
				{
					playerNetwork.SendP2P(msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}

				// The meter resets whether or not this peer spawned the ball.
				chargeMeter.Reset();
				canvas.SetLoadCircle(false);
			}
		}
	}

	/// <summary>
	/// Unwraps a received initialize message into the vector overload.
	/// </summary>
	public bool Throw(Message_NetworkBehaviour_Physics_Initialize msg)
	{
		Throw(msg.position.Value, msg.force.Value, msg.parentedToRaft, msg.physicsObjectIndex, msg.physicsBehaviourIndex);
		return true;
	}

	public void Throw(Vector3 position, Vector3 force, bool parentedToRaft, uint objIndex, uint behaviourIndex)
	{
		MonoBehaviour_NetworkTick_Physics beachball = Instantiate(beachBallPrefab, position, Quaternion.identity);

		// A raft-relative point is applied as a local position under lockedPivot, so the ball
		// moves with it.
		if (parentedToRaft)
        {
			beachball.transform.SetParent(GameManager.Singleton.lockedPivot);
			beachball.transform.localPosition = position;
		}
        else
        {
			beachball.transform.SetParent(null);
			beachball.transform.position = position;
        }		

		beachball.ObjectIndex = objIndex;
		beachball.BehaviourIndex = behaviourIndex;
		// AddForce uses the default Force mode, so the launch speed depends on the ball's mass and
		// the physics step.
		beachball.body.AddForce(force);

		// The ball is registered for network ticks only after both indices are set.
		NetworkUpdateManager.AddBehaviour(beachball);
	}
}

[System.Serializable]
public class Message_NetworkBehaviour_Physics_Initialize : Message_NetworkBehaviour
{
	public SerializableVector3 force;
	public SerializableVector3 position;
	public uint physicsObjectIndex;
	public uint physicsBehaviourIndex;
	public bool parentedToRaft;
	public Message_NetworkBehaviour_Physics_Initialize(Messages type, MonoBehaviour_Network behaviour, Vector3 position, Vector3 force, bool parentedToRaft, uint objIndex, uint behaviourIndex) : base(type, behaviour)
	{
		// Vectors are stored as SerializableVector3 and read back through .Value in Throw.
		this.position = new SerializableVector3(position);
		this.force = new SerializableVector3(force);
		this.parentedToRaft = parentedToRaft;
		physicsObjectIndex = objIndex;
		physicsBehaviourIndex = behaviourIndex;
	}
}
