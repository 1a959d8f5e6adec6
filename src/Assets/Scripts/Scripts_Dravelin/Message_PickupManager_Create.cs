using System;

[Serializable]
public class Message_PickupManager_Create : Message_NetworkBehaviour
{
	public Message_PickupManager_Create(Messages type, MonoBehaviour_Network behaviour)
		: base(type, behaviour)
	{
	}
}
