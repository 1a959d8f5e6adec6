using System;
using Steamworks;

[Serializable]
public class Message_QuestInteract : Message_NetworkBehaviour_ID_SteamID
{
    public int stateIndex;
    public bool success;
    public bool forceSuccess;

    public Message_QuestInteract(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, bool forceSuccess) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        this.forceSuccess = forceSuccess;
    }
}
