/*
 * Network sync for an animal driven by a state machine. Each tick, the host sends an update with
 * the state machine's pose, plus any animator triggers it collects. Clients store the received
 * pose and ease toward it every frame, replay the triggers, and handle death by destroying the
 * animal or switching it to its decay state. Saving is split: animals without a spawner are saved
 * as standalone records, spawner-linked ones give data through Create_SaveData, and dead animals
 * are skipped by both.
 */
using System;
using Steamworks;
using UnityEngine;

public class AI_NetworkBehaviour_Animal : AI_NetworkBehaviour
{
	[SerializeField]
	private float positionLerpSpeed = 1f;

	[SerializeField]
	protected float rotationLerpSpeed = 1f;

	[HideInInspector]
	public Vector3 networkPosition;

	protected Vector3 networkEuler;

	protected AI_StateMachine_Animal stateMachineAnimal;

	protected override void Awake()
	{
		base.Awake();
		stateMachineAnimal = GetComponent<AI_StateMachine_Animal>();
		// Starting the targets at the current pose keeps clients from lerping toward the origin
		// before the first update arrives.
		networkPosition = stateMachineAnimal.transform.position;
		networkEuler = stateMachineAnimal.transform.eulerAngles;
	}

	protected override void UpdateRemoteclient()
	{
		base.UpdateRemoteclient();
		LerpMovement(networkPosition);
		LerpRotation(networkEuler);
	}

	public override void Initialize(Vector3 spawnPosition, float scaleSize)
	{
		base.Initialize(spawnPosition, scaleSize);
		networkPosition = spawnPosition;
		if (stateMachineAnimal.animController != null)
		{
			// Smaller animals animate faster: scale 0.8 gives 1.2, scale 1.5 gives 0.5, and scale
			// 2 or above is clamped to 0.01.
			stateMachineAnimal.animController.SetFloat("VelocityModifier", Mathf.Clamp(1f + (1f - scaleSize), 0.01f, float.MaxValue));
		}
	}

	protected virtual void LerpMovement(Vector3 position, bool localPosition = false)
	{
		if (localPosition)
		{
			// Using deltaTime times speed as the lerp factor gives an exponential ease; at 60 fps
			// and speed 1, each frame closes about 1.7% of the remaining gap.
			stateMachineAnimal.transform.localPosition = UnityEngine.Vector3.Lerp(stateMachineAnimal.transform.localPosition, position, UnityEngine.Time.deltaTime * positionLerpSpeed);
		}
		else
		{
			stateMachineAnimal.transform.position = UnityEngine.Vector3.Lerp(stateMachineAnimal.transform.position, position, UnityEngine.Time.deltaTime * positionLerpSpeed);
		}
	}

	protected virtual void LerpRotation(Vector3 eulerAngles)
	{
		// Dead animals, and those without a separate model, rotate the root; otherwise only the
		// model turns.
		if (networkEntity.IsDead || stateMachineAnimal.movement.model == null)
		{
			stateMachineAnimal.transform.rotation = UnityEngine.Quaternion.Lerp(stateMachineAnimal.transform.rotation, UnityEngine.Quaternion.Euler(networkEuler), UnityEngine.Time.deltaTime * rotationLerpSpeed);
		}
		else
		{
			stateMachineAnimal.movement.model.rotation = UnityEngine.Quaternion.Lerp(stateMachineAnimal.movement.model.rotation, UnityEngine.Quaternion.Euler(networkEuler), UnityEngine.Time.deltaTime * rotationLerpSpeed);
		}
	}

	public override RGD Serialize_Save()
	{
		if (!ConnectedToSpawner && !networkEntity.IsDead)
		{
			return new RGD_AI_NetworkBehaviour(this);
		}
		return null;
	}

	public override RGD_AI_NetworkBehaviour Create_SaveData()
	{
		if (ConnectedToSpawner && !networkEntity.IsDead)
		{
			return new RGD_AI_NetworkBehaviour(this);
		}
		return null;
	}

	public override void Serialize_CreateFromIDManager(System.Collections.Generic.List<Message_NetworkBehaviour> msgs)
	{
		base.Serialize_CreateFromIDManager(msgs);
		if (!ConnectedToSpawner)
		{
			// Only animals without a spawner are announced here, using the host entities object's
			// index and the animal's current world position.
			msgs.Add(new Message_CreateAINetworkBehaviour(Messages.CreateAINetworkBehaviour, Network.NetworkIDManager, ComponentManager<Network_Host_Entities>.Value.ObjectIndex, stateMachineAnimal.transform.position, this));
		}
	}

	public override void Serialize_Update()
	{
		base.Serialize_Update();
		// Only the host sends animal updates and triggers.
		if (Dravelin_Network.IsHost)
		{
			Serialize_Update_Animal();
			CheckSendAnimationTriggers();
		}
	}

	public virtual void Serialize_Update_Animal()
	{
		AddMessage(new Message_Animal_Update(Messages.AINetworkBehaviourUpdate, network.NetworkIDManager, ObjectIndex, stateMachineAnimal));
	}

	public void CheckSendAnimationTriggers()
	{
		string[] array = null;
		if (stateMachineAnimal.animController != null)
		{
			array = stateMachineAnimal.animController.GetTriggers();
		}
		// Triggers go reliably to the other peers, and only when at least one was collected.
		if (array != null && array.Length != 0)
		{
			Message_Animal_AnimTriggers message_Animal_AnimTriggers = new Message_Animal_AnimTriggers(Messages.AINetworkAnimatorUpdate, network.NetworkIDManager, ObjectIndex, array);
			network.RPC(message_Animal_AnimTriggers, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.AINetworkBehaviourUpdate:
		{
			Message_Animal_Update message_Animal_Update = msg as Message_Animal_Update;
			// Position and rotation are only stored here; UpdateRemoteclient eases toward them
			// each frame.
			networkPosition = message_Animal_Update.Position;
			networkEuler = message_Animal_Update.Euler;
			message_Animal_Update.OnDeserialize(stateMachineAnimal);
			return false;
		}
		case Messages.AINetworkAnimatorUpdate:
		{
			string[] anim_triggers = (msg as Message_Animal_AnimTriggers).anim_triggers;
			if (anim_triggers != null)
			{
				for (int i = 0; i < anim_triggers.Length; i++)
				{
					stateMachineAnimal.animController.SetTrigger(anim_triggers[i]);
				}
			}
			return false;
		}
		case Messages.SetIDBehaviourDead:
			if ((msg as Message_SetIDBehaviourDead).removeInstantly || stateMachineAnimal.decayState == null)
			{
				UnityEngine.Object.Destroy(stateMachineAnimal.gameObject);
			}
			else
			{
				stateMachineAnimal.ChangeState(stateMachineAnimal.decayState);
			}
			return true;
		case Messages.PickupChannel:
			if (pickupItemChanneling == null)
			{
				// A missing channeling component is logged, and the method returns false.
				Debug.Log("Pickup channeling was null, probably something wrong on " + base.transform.name);
				return false;
			}
			return pickupItemChanneling.HandleNetworkMessageDeserialze(msg as Message_PickupChannel);
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
