/*
 * Records a shark's position, facing, health, behaviour state, raft-bite target and remaining
 * yield count, and replays them onto a spawned shark. The constructor picks local or world
 * position depending on whether the shark has a parent, and RestoreShark mirrors that choice.
 * RestoreShark also sets rotation and health, refreshes the HP material value, re-enters a few
 * states and trims yields. The keys in GetObjectData and in the serialization constructor must
 * stay in step.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Shark : RGD
{
	public SerializableVector3 Position;

	public SerializableVector3 ForwardDirection;

	public uint objectIndex;

	public uint behaviourIndex;

	public uint entityObjectIndex;

	public int targetBlockIndex;

	public bool bitingRaft;

	public SharkState state;

	public int health;

	public bool parentedToRaft;

	public int yieldCount;

	public RGD_Shark(RGDType type, Shark shark) : base(type, RGDSortingOrder.Entities)
	{
		this.objectIndex = shark.ObjectIndex;
		this.behaviourIndex = shark.BehaviourIndex;
		this.entityObjectIndex = shark.entityComponent.ObjectIndex;
		// With any parent the local position is stored, and RestoreShark applies it as a local
		// position under globalBuoyancyParent.
		this.parentedToRaft = (shark.transform.parent != null);
		if (this.parentedToRaft)
		{
			this.Position = new SerializableVector3(shark.transform.localPosition);
		}
		else
		{
			this.Position = new SerializableVector3(shark.transform.position);
		}
		this.ForwardDirection = new SerializableVector3(shark.transform.forward);
		this.bitingRaft = shark.bitingRaft;
		this.state = shark.state;
		this.health = (int)shark.entityComponent.stat_health.Value;
		this.targetBlockIndex = ((shark.targetBlock == null) ? -1 : ((int)shark.targetBlock.ObjectIndex));
		// The field is written as @yield because yield is a C# keyword.
		this.yieldCount = shark.@yield.Count;
	}

	public void RestoreShark(Shark shark)
	{
		if (this.parentedToRaft)
		{
			// Reparenting happens before localPosition is set, so the saved offset is taken
			// relative to the new parent.
			shark.transform.SetParent(shark.globalBuoyancyParent);
			shark.transform.localPosition = this.Position.Value;
		}
		else
		{
			shark.transform.position = this.Position.Value;
		}
		// Rotation is rebuilt from the saved forward vector with world up, so any roll about that
		// axis is not restored.
		shark.transform.rotation = Quaternion.LookRotation(this.ForwardDirection.Value);
		if (this.health != -1)
		{
			shark.entityComponent.stat_health.Value = (float)this.health;
		}
		// The material value is refreshed with the normalised health even when the saved health
		// was -1 and nothing was restored.
		shark.sharkMaterial.SetFloat("_SharkHP", shark.entityComponent.stat_health.NormalValue);
		// Only these three states are forced; any other saved state leaves the shark in the state
		// it already has.
		if (this.state == SharkState.DeadSink || this.state == SharkState.Dead || this.state == SharkState.AttackRaft)
		{
			shark.ChangeState(this.state);
		}
		if (this.bitingRaft && this.targetBlockIndex >= 0)
		{
			shark.targetBlock = BlockCreator.GetBlockByObjectIndex((uint)this.targetBlockIndex);
		}
		// Yields can only be removed, never added. A saved count of 1 with a current count of 3
		// gives two RemoveYield calls, while a saved count above the current one does nothing. -1
		// means no count was recorded.
		if (this.yieldCount != -1)
		{
			while (shark.@yield.Count > this.yieldCount)
			{
				shark.RemoveYield();
			}
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Position", this.Position);
		info.AddValue("ForwardDirection", this.ForwardDirection);
		info.AddValue("ParentedToRaft", this.parentedToRaft);
		info.AddValue("ObjectIndex", this.objectIndex);
		info.AddValue("BehaviourIndex", this.behaviourIndex);
		info.AddValue("EntityObjectIndex", this.entityObjectIndex);
		info.AddValue("TargetBlockIndex", this.targetBlockIndex);
		info.AddValue("BitingRaft", this.bitingRaft);
		info.AddValue("State", this.state);
		info.AddValue("Health", this.health);
		info.AddValue("YieldCount", this.yieldCount);
	}

	public RGD_Shark(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Position":
				this.Position = (SerializableVector3)entry.Value;
				break;
			case "ForwardDirection":
				this.ForwardDirection = (SerializableVector3)entry.Value;
				break;
			case "ParentedToRaft":
				this.parentedToRaft = (bool)entry.Value;
				break;
			case "ObjectIndex":
				this.objectIndex = (uint)entry.Value;
				break;
			case "BehaviourIndex":
				this.behaviourIndex = (uint)entry.Value;
				break;
			case "EntityObjectIndex":
				this.entityObjectIndex = (uint)entry.Value;
				break;
			case "TargetBlockIndex":
				this.targetBlockIndex = (int)entry.Value;
				break;
			case "BitingRaft":
				this.bitingRaft = (bool)entry.Value;
				break;
			case "State":
				this.state = (SharkState)entry.Value;
				break;
			case "Health":
				this.health = (int)entry.Value;
				break;
			case "YieldCount":
				this.yieldCount = (int)entry.Value;
				break;
			}
		}
	}

	/// <summary>
	/// PassiveSurface is the default state, and the target, health and yield count default to -1,
	/// which are the values the restore checks treat as absent.
	/// </summary>
	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.Position = new SerializableVector3();
		this.ForwardDirection = new SerializableVector3();
		this.parentedToRaft = false;
		this.objectIndex = 0U;
		this.behaviourIndex = 0U;
		this.entityObjectIndex = 0U;
		this.targetBlockIndex = -1;
		this.bitingRaft = false;
		this.state = SharkState.PassiveSurface;
		this.health = -1;
		this.yieldCount = -1;
	}
}
