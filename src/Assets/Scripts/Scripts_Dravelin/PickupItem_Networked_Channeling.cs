/*
 * Sends PickupChannel messages to the PickupChanneling component on the same object and passes
 * every other message to the base; the channeling result becomes the return value.
 */
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(PickupChanneling))]
public class PickupItem_Networked_Channeling : PickupItem_Networked
{
	private PickupChanneling pickupChannelingScript;

	private void Awake()
	{
		pickupChannelingScript = GetComponent<PickupChanneling>();
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		if (msg.Type == Messages.PickupChannel)
		{
			return pickupChannelingScript.HandleNetworkMessageDeserialze(msg as Message_PickupChannel);
		}
		return base.Deserialize(msg, remoteID);
	}
}
