using System;

[Serializable]
public class Message_Consume : Message_NetworkBehaviour
{
	public int edibleItemIndex;

	public Message_Consume(Messages type, MonoBehaviour_Network behaviour, int edibleItemIndex)
		: base(type, behaviour)
	{
		this.edibleItemIndex = edibleItemIndex;
	}
}
