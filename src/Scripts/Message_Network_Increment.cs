using System;

[Serializable]
public class Message_Network_Increment : Message_NetworkBehaviour_ID
{
    public float amount;

    public Message_Network_Increment(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, float amount) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.amount = amount;
    }
}
