/*
 * Bundles several create messages into one; the constructor leaves the array for the sender to
 * fill.
 */
using System;

[Serializable]
public class Message_AINetworkBehaviours_Create : Message_NetworkBehaviour
{
	public Message_NetworkBehaviour[] createMessages;

	public Message_AINetworkBehaviours_Create(Messages type, MonoBehaviour_Network behaviour)
		: base(type, behaviour)
	{
	}
}
