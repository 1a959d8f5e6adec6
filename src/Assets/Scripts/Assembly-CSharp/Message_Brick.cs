/*
 * A network message that names a brick by object index and is sent through another network
 * behaviour.
 */
using System;

[Serializable]
public class Message_Brick : Message_NetworkBehaviour
{
	public uint brickObjectIndex;

	public Message_Brick(Messages type, MonoBehaviour_Network behaviour, uint brickObjectIndex)
		: base(type, behaviour)
	{
		this.brickObjectIndex = brickObjectIndex;
	}
}
