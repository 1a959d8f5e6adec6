/*
 * Saves and restores the domestic-animal part of an AI network behaviour: hunger timer, tamed
 * flag, domestic state and chosen rare material, on top of what RGD_AI_NetworkBehaviour keeps. The
 * first constructor reads a live behaviour, and GetObjectData writes the fields under fixed keys.
 * The serialization constructor reads those keys back over the values SetDefaults put in place, so
 * a missing key keeps its default. RestoreDomesticBehaviour pushes the values onto a behaviour and
 * skips those still at their -1 markers.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Domestic : RGD_AI_NetworkBehaviour
{
	public RGD_Domestic(AI_NetworkBehaviour_Domestic domesticBehaviour) : base(domesticBehaviour)
	{
		this.hungerTimer = domesticBehaviour.HungerTimer;
		this.isTamed = domesticBehaviour.IsTamed;
		this.domesticState = domesticBehaviour.DomesticState;
		// -1 records that the behaviour had no rare material script.
		if (domesticBehaviour.rareMaterialScript != null)
		{
			this.rareMaterialIndex = (int)domesticBehaviour.rareMaterialScript.randomizer.lastRandomizedIndex;
		}
		else
		{
			this.rareMaterialIndex = -1;
		}
	}

	public void RestoreDomesticBehaviour(AI_NetworkBehaviour_Domestic domesticBehaviour)
	{
		// -1 is the SetDefaults value, so data with no saved hunger timer leaves the behaviour's
		// own timer as it is.
		if (this.hungerTimer != -1f)
		{
			domesticBehaviour.HungerTimer = this.hungerTimer;
		}
		domesticBehaviour.IsTamed = this.isTamed;
		// Tamed animals get their carry collider enabled, but restoring an untamed animal does not
		// disable it.
		if (domesticBehaviour.IsTamed)
		{
			domesticBehaviour.carryScript.EnableCollider();
		}
		// Both checks are needed: -1 means no index was saved, and the target may lack the script
		// even when an index was saved.
		if (this.rareMaterialIndex != -1 && domesticBehaviour.rareMaterialScript != null)
		{
			domesticBehaviour.rareMaterialScript.AssignSpecificMaterial((uint)this.rareMaterialIndex);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("HungerTimer", this.hungerTimer);
		info.AddValue("IsTamed", this.isTamed);
		info.AddValue("DomesticState", this.domesticState);
		info.AddValue("RareMaterialIndex", this.rareMaterialIndex);
	}

	public RGD_Domestic(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			// Entries with other names, including the base class's keys, are skipped in this loop.
			switch (serializationEntry.Name)
			{
			case "HungerTimer":
				this.hungerTimer = Helper.ObjToValue<float>(serializationEntry.Value);
				break;
			case "IsTamed":
				this.isTamed = Helper.ObjToValue<bool>(serializationEntry.Value);
				break;
			case "DomesticState":
				this.domesticState = Helper.ObjToValue<DomesticStateType>(serializationEntry.Value);
				break;
			case "RareMaterialIndex":
				this.rareMaterialIndex = Helper.ObjToValue<int>(serializationEntry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.hungerTimer = -1f;
		this.isTamed = false;
		this.domesticState = DomesticStateType.Landmark;
		this.rareMaterialIndex = -1;
	}

	public float hungerTimer;

	public bool isTamed;

	public DomesticStateType domesticState;

	public int rareMaterialIndex;
}
