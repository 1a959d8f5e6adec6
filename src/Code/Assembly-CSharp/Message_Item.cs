using System;

[Serializable]
public class Message_Item : Message_NetworkBehaviour
{
	public int itemIndex;

	public Message_Item(Messages type, MonoBehaviour_Network behaviour, int itemIndex)
		: base(type, behaviour)
	{
		this.itemIndex = itemIndex;
	}
}
