/*
 * Captures and reapplies the general state of an AI network behaviour: identity indexes,
 * transform, health, state machine data, active flag and remaining pickup yield. The capturing
 * constructor reads a live behaviour, and RestoreAINetworkBehaviour writes the values back between
 * the behaviour's OnRestoreStart and OnRestoreFinished hooks. GetObjectData and the serialization
 * constructor share the same string keys. SetDefaults supplies the values used for any key the
 * stored data lacks. RGD_Boar and RGD_Domestic extend this class with their own fields.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_AI_NetworkBehaviour : RGD
{
	public RGD_AI_NetworkBehaviour(AI_NetworkBehaviour networkBehaviour) : base(RGDType.AI_NetworkBehaviour, RGDSortingOrder.Entities)
	{
		this.networkBehaviourType = networkBehaviour.behaviourType;
		this.aiObjectIndex = networkBehaviour.ObjectIndex;
		this.aiEntityObjectIndex = networkBehaviour.networkEntity.ObjectIndex;
		this.parentedToRaft = networkBehaviour.transform.ParentedToRaft();
		// Entities parented to the raft store a local position, while all others store a world
		// position. Rotation is stored in world space in both cases.
		this.position = new SerializableVector3((!this.parentedToRaft) ? networkBehaviour.transform.position : networkBehaviour.transform.localPosition);
		this.euler = new SerializableVector3(networkBehaviour.transform.eulerAngles);
		// Health is truncated to an int, so 37.8 is saved as 37.
		this.health = (int)networkBehaviour.networkEntity.stat_health.Value;
		this.gameobjectActive = networkBehaviour.gameObject.activeSelf;
		this.scaleSize = networkBehaviour.scaledSize;
		// This is 0 when the behaviour has no pickup channeling.
		this.pickupYieldCount = ((!(networkBehaviour.pickupItemChanneling == null)) ? networkBehaviour.pickupItemChanneling.ItemsRemaining : 0);
		AI_StateMachine component = networkBehaviour.GetComponent<AI_StateMachine>();
		if (component != null)
		{
			// This stays null when there is no AI_StateMachine, and the restore then skips the
			// state machine.
			this.rgdStateMachine = component.GetStateMachineData();
		}
	}

	public void RestoreAINetworkBehaviour(AI_NetworkBehaviour networkBehaviour)
	{
		networkBehaviour.OnRestoreStart(this);
		if (this.parentedToRaft)
		{
			// Reparenting to lockedPivot has to come before setting localPosition. Only once the
			// raft pivot is the parent does the stored local position land on the saved
			// raft-relative spot.
			networkBehaviour.transform.SetParentSafe(SingletonGeneric<GameManager>.Singleton.lockedPivot);
			networkBehaviour.transform.localPosition = this.position.Value;
		}
		else
		{
			networkBehaviour.transform.position = this.position.Value;
		}
		networkBehaviour.scaledSize = this.scaleSize;
		// One saved factor rebuilds a uniform scale, so 1.5 gives (1.5, 1.5, 1.5).
		networkBehaviour.transform.localScale = new Vector3(this.scaleSize, this.scaleSize, this.scaleSize);
		networkBehaviour.transform.eulerAngles = this.euler.Value;
		// -1, the SetDefaults value, keeps the entity's current health.
		if (this.health != -1)
		{
			networkBehaviour.networkEntity.stat_health.Value = (float)this.health;
		}
		AI_StateMachine component = networkBehaviour.GetComponent<AI_StateMachine>();
		if (this.rgdStateMachine != null && component != null)
		{
			this.rgdStateMachine.Restore(component);
		}
		// The flag is set before OnRestoreFinished runs, so that hook already sees the behaviour
		// as loaded.
		networkBehaviour.hasBeenLoaded = true;
		networkBehaviour.OnRestoreFinished(this);
		if (networkBehaviour.pickupItemChanneling != null)
		{
			networkBehaviour.pickupItemChanneling.RestoreYield(this.pickupYieldCount);
		}
		// Deactivation is the last step, so every earlier step runs while the object is still
		// active. A saved active flag never reactivates an object that is already inactive.
		if (!this.gameobjectActive)
		{
			networkBehaviour.gameObject.SetActive(false);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("NetworkBehaviourType", this.networkBehaviourType);
		info.AddValue("AIObjectIndex", this.aiObjectIndex);
		info.AddValue("AIEntityObjectIndex", this.aiEntityObjectIndex);
		info.AddValue("Position", this.position);
		info.AddValue("Euler", this.euler);
		info.AddValue("Health", this.health);
		info.AddValue("StateMachine", this.rgdStateMachine);
		info.AddValue("ParentedToRaft", this.parentedToRaft);
		info.AddValue("GameObjectActive", this.gameobjectActive);
		info.AddValue("PickupYieldCount", this.pickupYieldCount);
		info.AddValue("ScaleSize", this.scaleSize);
	}

	public RGD_AI_NetworkBehaviour(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			switch (serializationEntry.Name)
			{
			case "NetworkBehaviourType":
				this.networkBehaviourType = Helper.ObjToValue<AI_NetworkBehaviourType>(serializationEntry.Value);
				break;
			case "AIObjectIndex":
				this.aiObjectIndex = Helper.ObjToValue<uint>(serializationEntry.Value);
				break;
			case "AIEntityObjectIndex":
				this.aiEntityObjectIndex = Helper.ObjToValue<uint>(serializationEntry.Value);
				break;
			case "Position":
				this.position = Helper.ObjToValue<SerializableVector3>(serializationEntry.Value);
				break;
			case "Euler":
				this.euler = Helper.ObjToValue<SerializableVector3>(serializationEntry.Value);
				break;
			case "Health":
				this.health = Helper.ObjToValue<int>(serializationEntry.Value);
				break;
			case "StateMachine":
				// Unlike the other entries this is a direct cast, so the stored value has to be an
				// RGD_StateMachine or null.
				this.rgdStateMachine = (RGD_StateMachine)serializationEntry.Value;
				break;
			case "ParentedToRaft":
				this.parentedToRaft = Helper.ObjToValue<bool>(serializationEntry.Value);
				break;
			case "GameObjectActive":
				this.gameobjectActive = Helper.ObjToValue<bool>(serializationEntry.Value);
				break;
			case "PickupYieldCount":
				this.pickupYieldCount = Helper.ObjToValue<int>(serializationEntry.Value);
				break;
			case "ScaleSize":
				this.scaleSize = Helper.ObjToValue<float>(serializationEntry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.networkBehaviourType = AI_NetworkBehaviourType.None;
		this.aiObjectIndex = 0U;
		this.aiEntityObjectIndex = 0U;
		this.position = new SerializableVector3();
		this.euler = new SerializableVector3();
		// -1 is the marker that makes RestoreAINetworkBehaviour skip health. Scale defaults to 1
		// and the object defaults to active.
		this.health = -1;
		this.rgdStateMachine = null;
		this.parentedToRaft = false;
		this.gameobjectActive = true;
		this.pickupYieldCount = 0;
		this.scaleSize = 1f;
	}

	public AI_NetworkBehaviourType networkBehaviourType;

	public uint aiObjectIndex;

	public uint aiEntityObjectIndex;

	public SerializableVector3 position;

	public SerializableVector3 euler;

	public RGD_StateMachine rgdStateMachine;

	public float scaleSize;

	public int health;

	public bool parentedToRaft;

	public bool gameobjectActive;

	public int pickupYieldCount;
}
