using System;

[Serializable]
public class Message_Reciever_Antenna : Message_NetworkBehaviour_ID
{
    public uint antennaObjectIndex;

    public Message_Reciever_Antenna(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, uint antennaObjectIndex) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.antennaObjectIndex = antennaObjectIndex;
    }
}
