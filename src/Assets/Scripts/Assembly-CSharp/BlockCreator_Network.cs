using System;

[Serializable]
public class Message_BlockCreator_Create : Message_NetworkBehaviour
{
	public RGD_Block rgdBlock;

	public int hotSlotIndex;

	public bool replicating;

	public Message_BlockCreator_Create(Messages type, MonoBehaviour_Network behaviour, RGD_Block rgdBlock, int hotSlotIndex, bool replicating) : base(type, behaviour)
	{
		this.rgdBlock = rgdBlock;
		this.hotSlotIndex = hotSlotIndex;
		this.replicating = replicating;
	}
}

[Serializable]
public class Message_BlockCreator_SetHealth : Message_NetworkBehaviour
{
	public uint blockObjectIndex;

	public float health;

	public Message_BlockCreator_SetHealth(Messages type, MonoBehaviour_Network behaviour, Block block) : base(type, behaviour)
	{
		this.blockObjectIndex = block.ObjectIndex;
		this.health = block.Health;
	}
}
