using System;

[Serializable]
public class Message_TreasurePoint_Create : Message_NetworkBehaviour_ID
{
    public RGD_TreasurePoint_Networked rgdTreasurePoint;

    public Message_TreasurePoint_Create(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, TreasurePoint treasurePoint) : base(type, behaviour, networkID_ObjectIndex)
    {
        rgdTreasurePoint = treasurePoint.GetSave();
    }
}
