/*
 * Saves a stone bird's network behaviour: the base record plus the Steam ID of the bird's current
 * target. The record is built from a live behaviour, written out by GetObjectData and read back by
 * the SerializationInfo constructor. RestoreBird then looks the ID up on the Dravelin_Network
 * component to reattach the player as target, and raises the HasStone animator flag when the
 * drop-stone state holds a stone.
 */
using System;
using System.Runtime.Serialization;
using Steamworks;

[Serializable]
public class RGD_Stonebird : RGD_AI_NetworkBehaviour
{
	/// <summary>
	/// Zero when the bird had no target at save time.
	/// </summary>
	public ulong targetSteamID;

	public RGD_Stonebird(AI_NetworkBehaviour_StoneBird stonebirdBehaviour)
		: base((AI_NetworkBehaviour)stonebirdBehaviour)
	{
		this.targetSteamID = ((!((UnityEngine.Object)stonebirdBehaviour.stateMachineStoneBird.target == (UnityEngine.Object)null)) ? stonebirdBehaviour.stateMachineStoneBird.target.steamID.m_SteamID : 0uL);
	}

	public void RestoreBird(AI_NetworkBehaviour_StoneBird stonebirdBehaviour)
	{
		CSteamID cSteamID = new CSteamID(this.targetSteamID);
		if (cSteamID.IsValid())
		{
			Dravelin_Network dravelin_Network = ComponentManager<Dravelin_Network>.Value;
			if ((UnityEngine.Object)dravelin_Network != (UnityEngine.Object)null)
			{
				stonebirdBehaviour.stateMachineStoneBird.target = dravelin_Network.GetPlayerFromID(cSteamID);
			}
		}
		// This only ever sets the flag to true, so the animator follows whatever HasStone holds at
		// the moment this runs.
		if (stonebirdBehaviour.stateMachineStoneBird.dropStoneState.HasStone)
		{
			stonebirdBehaviour.stateMachineStoneBird.animController.SetBool("HasStone", true);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("TargetSteamID", this.targetSteamID);
	}

	public RGD_Stonebird(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			string name = current.Name;
			if (name == "TargetSteamID")
			{
				this.targetSteamID = Helper.ObjToValue<ulong>(current.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.targetSteamID = 0uL;
	}
}
