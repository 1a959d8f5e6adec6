/*
 * Stop-carry message that also carries the drop point, stored as three float fields. Position
 * packs and unpacks them, and Carry_Item reads it when applying the drop.
 */
using Steamworks;
using System;
using UnityEngine;

[Serializable]
public class Message_StopCarryPosition : Message_NetworkBehaviour_ID_SteamID
{
    public float positionX;
    public float positionY;
    public float positionZ;

    public Vector3 Position
    {
        get
        {
            return new Vector3(positionX, positionY, positionZ);
        }
        set
        {
            positionX = value.x;
            positionY = value.y;
            positionZ = value.z;
        }
    }

    public Message_StopCarryPosition(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, Vector3 position) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        Position = position;
    }
}
