/*
 * Fuel change message that adds a signed increment to an object-and-player network message;
 * negative values remove fuel.
 */
using System;
using Steamworks;

[Serializable]
public class Message_Fuel : Message_NetworkBehaviour_ID_SteamID
{
	public int incrementAmount;

	public Message_Fuel(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, int incrementFuel)
		: base(type, behaviour, networkID_ObjectIndex, steamID)
	{
		incrementAmount = incrementFuel;
	}
}
