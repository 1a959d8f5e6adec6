/*
 * Network message that describes a tank change. It carries tankIncrement, the target tankID and
 * removedItemIndex on top of the sender's network object and Steam ID, which the base message
 * holds. The two constructors differ only in taking the Steam ID as a raw ulong or as a CSteamID.
 */
using Steamworks;
using UnityEngine;

[System.Serializable]
public class Message_Tank : Message_NetworkBehaviour_ID_SteamID
{
    /// <summary>
    /// Tank treats this as a delta for Messages.Tank and as the absolute new amount for
    /// Messages.Tank_SetValue.
    /// </summary>
    public float tankIncrement;

    public int tankID;

    /// <summary>
    /// Unique index of the item consumed by the change; the constructors default it to -1 when no
    /// item is involved.
    /// </summary>
    public int removedItemIndex;

    public Message_Tank(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, ulong steamID, float tankIncrement, int tankID = 0, int removedItemIndex = -1) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        this.tankIncrement = tankIncrement;
        this.tankID = tankID;
        this.removedItemIndex = removedItemIndex;
    }

    public Message_Tank(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, float tankIncrement, int tankID = 0, int removedItemIndex = -1) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        this.tankIncrement = tankIncrement;
        this.tankID = tankID;
        this.removedItemIndex = removedItemIndex;
    }

}
