using System;

[Serializable]
public class Message_SharkBait : Message_NetworkBehaviour
{
	public uint sharkBaitObjectIndex;

	public Message_SharkBait(Messages type, MonoBehaviour_Network behaviour) : base(type, behaviour)
	{
	}
}
