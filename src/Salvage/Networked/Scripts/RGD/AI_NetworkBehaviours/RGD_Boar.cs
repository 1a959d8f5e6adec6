/*
 * Extends the AI behaviour save data with the boar's current enemy target, recorded as that
 * player's Steam ID. RestoreBoar reapplies both the target and the remaining pickup yield.
 */
using System;
using System.Runtime.Serialization;
using Steamworks;
using UnityEngine;

[Serializable]
public class RGD_Boar : RGD_AI_NetworkBehaviour
{
	public RGD_Boar(AI_NetworkBehaviour_Boar boarBehaviour) : base(boarBehaviour)
	{
		// This is 0 when the boar has no enemy target.
		this.targetSteamID = ((!(boarBehaviour.boarSM.enemyTarget == null)) ? boarBehaviour.boarSM.enemyTarget.GetComponent<Network_Player>().steamID.m_SteamID : 0UL);
		this.pickupYieldCount = ((!(boarBehaviour.pickupItemChanneling == null)) ? boarBehaviour.pickupItemChanneling.ItemsRemaining : 0);
	}

	public void RestoreBoar(AI_NetworkBehaviour_Boar boarBehaviour)
	{
		CSteamID csteamID = new CSteamID(this.targetSteamID);
		// A stored 0 gives an invalid CSteamID, so no player lookup happens. The lookup is also
		// skipped when no Dravelin_Network component is registered.
		if (csteamID.IsValid())
		{
			Dravelin_Network value = ComponentManager<Dravelin_Network>.Value;
			if (value != null)
			{
				boarBehaviour.boarSM.enemyTarget = value.GetPlayerFromID(csteamID);
			}
		}
		if (boarBehaviour.pickupItemChanneling != null)
		{
			boarBehaviour.pickupItemChanneling.RestoreYield(this.pickupYieldCount);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("TargetSteamID", this.targetSteamID);
	}

	public RGD_Boar(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			switch (serializationEntry.Name)
			{
			case "TargetSteamID":
				this.targetSteamID = Helper.ObjToValue<ulong>(serializationEntry.Value);
				break;
			// The base GetObjectData writes this key, and the base constructor reads it too, so it
			// is read twice during deserialization.
			case "PickupYieldCount":
				this.pickupYieldCount = Helper.ObjToValue<int>(serializationEntry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.targetSteamID = 0UL;
		this.pickupYieldCount = 0;
	}

	public ulong targetSteamID;
}
