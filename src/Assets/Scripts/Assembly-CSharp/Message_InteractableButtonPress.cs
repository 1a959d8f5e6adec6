using System;
using Steamworks;

[Serializable]
public class Message_InteractableButtonPress : Message_NetworkBehaviour_ID_SteamID
{
	public int buttonIndex;

	public bool success = true;

	public Message_InteractableButtonPress(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, int buttonIndex) : base(type, behaviour, networkID_ObjectIndex, steamID)
	{
		this.buttonIndex = buttonIndex;
	}
}
