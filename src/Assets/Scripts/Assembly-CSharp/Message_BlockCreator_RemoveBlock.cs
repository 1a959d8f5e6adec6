using System;

[Serializable]
public class Message_BlockCreator_RemoveBlock : Message_NetworkBehaviour
{
	public uint blockObjectIndex;

	public bool playerRemoved;

	public Message_BlockCreator_RemoveBlock(Messages type, MonoBehaviour_Network behaviour, Block block) : base(type, behaviour)
	{
		this.blockObjectIndex = block.ObjectIndex;
	}
}
