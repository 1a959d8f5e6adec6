/*
 * Network message with an object ID and a flag saying whether the animal is captured.
 */
using System;

[Serializable]
public class Message_AnimalCaptured : Message_NetworkBehaviour_ID
{
    public bool isAnimalCaptured;

    public Message_AnimalCaptured(Messages p_messageType, MonoBehaviour_Network p_behaviour, uint networkID_ObjectIndex, bool p_isAnimalCaptured) : base(p_messageType, p_behaviour, networkID_ObjectIndex)
    {
        isAnimalCaptured = p_isAnimalCaptured;
    }
}
