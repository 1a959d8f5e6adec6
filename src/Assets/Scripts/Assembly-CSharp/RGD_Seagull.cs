/*
 * Snapshots a live seagull for saving and reapplies it to a spawned seagull on load. The
 * constructor copies identity indices, world position, health, behaviour state, brood timer and
 * five animator bools, and turns each target reference (scarecrow, crop plot, nest) into a block
 * object index, with -1 for none. RestoreSeagull writes the plain values back, then, for the Peck
 * and Ruva states only, looks the target up again through BlockCreator and switches state.
 * GetObjectData and the serialization constructor share one set of string keys, and SetDefaults
 * sets the -1 sentinels that the restore checks.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Seagull : RGD
{
	public SerializableVector3 Position;

	public uint objectIndex;

	public uint behaviourIndex;

	public uint entityObjectIndex;

	/// <summary>
	/// These three target fields are signed so that -1 can mean no target; the uint object index is
	/// cast to int when saved.
	/// </summary>
	public int targetScarecrowObjectIndex;

	public int targetCropplotObjectIndex;

	public int targetNestObjectIndex;

	public int health;

	public float broodTimer;

	public SeagullState state;

	public bool anim_sit;

	public bool anim_flyingAltitude;

	public bool anim_nest;

	public bool anim_cropplot;

	public bool anim_scarecrow;

	public RGD_Seagull(RGDType type, Seagull seagull) : base(type, RGDSortingOrder.Entities)
	{
		this.objectIndex = seagull.ObjectIndex;
		this.behaviourIndex = seagull.BehaviourIndex;
		this.entityObjectIndex = seagull.entityComponent.ObjectIndex;
		this.Position = new SerializableVector3(seagull.transform.position);
		// Health is truncated to an int, so 12.7 is stored as 12.
		this.health = (int)seagull.entityComponent.stat_health.Value;
		this.state = seagull.currentState;
		this.broodTimer = seagull.broodTimer;
		// These animator parameter names must match the ones set in RestoreSeagull.
		this.anim_sit = seagull.anim.GetBool("Sit");
		this.anim_flyingAltitude = seagull.anim.GetBool("FlyingAltitude");
		this.anim_nest = seagull.anim.GetBool("Nest");
		this.anim_cropplot = seagull.anim.GetBool("Peck_Cropplot");
		this.anim_scarecrow = seagull.anim.GetBool("Peck_Scarecrow");
		this.targetCropplotObjectIndex = ((seagull.targetCropplot == null) ? -1 : ((int)seagull.targetCropplot.ObjectIndex));
		// Scarecrow and nest indices come from the Block on the target's GameObject, while the
		// crop plot's own ObjectIndex is used directly.
		this.targetScarecrowObjectIndex = ((seagull.targetScarecrow == null) ? -1 : ((int)seagull.targetScarecrow.GetComponent<Block>().ObjectIndex));
		this.targetNestObjectIndex = ((seagull.currentNest == null) ? -1 : ((int)seagull.currentNest.GetComponent<Block>().ObjectIndex));
	}

	public void RestoreSeagull(Seagull seagull)
	{
		seagull.transform.position = this.Position.Value;
		// -1 marks a health value that was never read; the seagull's current health is kept in
		// that case.
		if (this.health != -1)
		{
			seagull.entityComponent.stat_health.Value = (float)this.health;
		}
		// The brood timer works the same way, with -1f as its sentinel.
		if (this.broodTimer != -1f)
		{
			seagull.broodTimer = this.broodTimer;
		}
		// All five animator bools are always reapplied, and this happens before any state switch
		// below.
		seagull.anim.SetBool("Sit", this.anim_sit);
		seagull.anim.SetBool("FlyingAltitude", this.anim_flyingAltitude);
		seagull.anim.SetBool("Nest", this.anim_nest);
		seagull.anim.SetBool("Peck_Cropplot", this.anim_cropplot);
		seagull.anim.SetBool("Peck_Scarecrow", this.anim_scarecrow);
		// Only the first non-negative target index is tried, in the order scarecrow, crop plot,
		// nest. If that block is no longer found, the method ends without trying another target
		// and the seagull keeps its current state. A saved Ruva state with a scarecrow target
		// resumes as Peck, and a saved Peck state with only a nest target resumes as Ruva.
		if (this.state == SeagullState.Peck || this.state == SeagullState.Ruva)
		{
			if (this.targetScarecrowObjectIndex >= 0)
			{
				Block blockByObjectIndex = BlockCreator.GetBlockByObjectIndex((uint)this.targetScarecrowObjectIndex);
				if (blockByObjectIndex != null)
				{
					seagull.targetScarecrow = blockByObjectIndex.GetComponent<Scarecrow>();
					// For scarecrow and nest targets the target point comes from
					// GetBirdlandingPos, whereas for a crop plot the plot's own transform is the
					// target point.
					seagull.targetPoint = seagull.GetBirdlandingPos(seagull.targetScarecrow.transform);
					seagull.SwitchState(SeagullState.Peck);
					return;
				}
			}
			else if (this.targetCropplotObjectIndex >= 0)
			{
				Block blockByObjectIndex2 = BlockCreator.GetBlockByObjectIndex((uint)this.targetCropplotObjectIndex);
				if (blockByObjectIndex2 != null)
				{
					seagull.targetCropplot = blockByObjectIndex2.GetComponent<Cropplot>();
					seagull.targetPoint = seagull.targetCropplot.transform;
					seagull.SwitchState(SeagullState.Peck);
					return;
				}
			}
			else if (this.targetNestObjectIndex >= 0)
			{
				Block blockByObjectIndex3 = BlockCreator.GetBlockByObjectIndex((uint)this.targetNestObjectIndex);
				if (blockByObjectIndex3 != null)
				{
					seagull.currentNest = blockByObjectIndex3.GetComponent<BirdsNest>();
					seagull.targetPoint = seagull.GetBirdlandingPos(seagull.currentNest.transform);
					seagull.SwitchState(SeagullState.Ruva);
				}
			}
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Position", this.Position);
		info.AddValue("ObjectIndex", this.objectIndex);
		info.AddValue("BehaviourIndex", this.behaviourIndex);
		info.AddValue("EntityObjectIndex", this.entityObjectIndex);
		info.AddValue("ScarecrowObjectIndex", this.targetScarecrowObjectIndex);
		info.AddValue("CropplotObjectIndex", this.targetCropplotObjectIndex);
		info.AddValue("NestObjectIndex", this.targetNestObjectIndex);
		info.AddValue("Health", this.health);
		info.AddValue("BroodTimer", this.broodTimer);
		info.AddValue("State", this.state);
		info.AddValue("Anim_Sit", this.anim_sit);
		info.AddValue("Anim_FlyingAltitude", this.anim_flyingAltitude);
		info.AddValue("Anim_Nest", this.anim_nest);
		info.AddValue("Anim_Cropplot", this.anim_cropplot);
		info.AddValue("Anim_Scarecrow", this.anim_scarecrow);
	}

	public RGD_Seagull(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		// Entries are read by key through a switch. Unlisted keys are ignored, and a missing key
		// leaves its field as it was before the loop.
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Position":
				this.Position = (SerializableVector3)entry.Value;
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
			case "ScarecrowObjectIndex":
				this.targetScarecrowObjectIndex = (int)entry.Value;
				break;
			case "CropplotObjectIndex":
				this.targetCropplotObjectIndex = (int)entry.Value;
				break;
			case "NestObjectIndex":
				this.targetNestObjectIndex = (int)entry.Value;
				break;
			case "Health":
				this.health = (int)entry.Value;
				break;
			case "BroodTimer":
				this.broodTimer = (float)entry.Value;
				break;
			case "State":
				this.state = (SeagullState)entry.Value;
				break;
			case "Anim_Sit":
				this.anim_sit = (bool)entry.Value;
				break;
			case "Anim_FlyingAltitude":
				this.anim_flyingAltitude = (bool)entry.Value;
				break;
			case "Anim_Nest":
				this.anim_nest = (bool)entry.Value;
				break;
			case "Anim_Cropplot":
				this.anim_cropplot = (bool)entry.Value;
				break;
			case "Anim_Scarecrow":
				this.anim_scarecrow = (bool)entry.Value;
				break;
			}
		}
	}

	/// <summary>
	/// The serializer calls this during deserialization. It sets -1 for the three target indices,
	/// health and brood timer, Hover as the state, and false for every animator flag.
	/// </summary>
	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.Position = new SerializableVector3();
		this.objectIndex = 0U;
		this.behaviourIndex = 0U;
		this.entityObjectIndex = 0U;
		this.targetScarecrowObjectIndex = -1;
		this.targetCropplotObjectIndex = -1;
		this.targetNestObjectIndex = -1;
		this.health = -1;
		this.broodTimer = -1f;
		this.state = SeagullState.Hover;
		this.anim_sit = false;
		this.anim_flyingAltitude = false;
		this.anim_nest = false;
		this.anim_cropplot = false;
		this.anim_scarecrow = false;
	}
}
