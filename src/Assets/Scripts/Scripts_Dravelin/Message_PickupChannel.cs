/*
 * Network message carrying a player's Steam ID and the object index for one channeled pickup tick.
 */
using System;
using Steamworks;

[Serializable]
public class Message_PickupChannel : Message_NetworkBehaviour_ID_SteamID
{
	public Message_PickupChannel(Messages type, MonoBehaviour_Network behaviour, CSteamID steamID, uint networkID_ObjectIndex)
		: base(type, behaviour, networkID_ObjectIndex, steamID)
	{
	}
}
