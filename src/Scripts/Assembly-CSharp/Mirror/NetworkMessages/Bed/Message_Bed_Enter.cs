/*
 * Network message that adds, to the base message data, the index of a bed object being entered.
 */
using System;

[System.Serializable]
public class Message_Bed_Enter : Message_NetworkBehaviour
{
    public uint bedObjectIndex;

    public Message_Bed_Enter(Messages type, MonoBehaviour_Network behaviour, uint bedObjectIndex) : base(type, behaviour) 
    {
        this.bedObjectIndex = bedObjectIndex;
    }
}
