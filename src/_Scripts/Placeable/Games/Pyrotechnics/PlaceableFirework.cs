/*
 * Networked part of a placed firework block. Once placed, it caches its Block_Firework and
 * registers with NetworkIDManager. It builds its save from that block and hands incoming
 * translate, rotate and fuse messages to it.
 */
using Steamworks;

public class PlaceableFirework : MonoBehaviour_ID_Network, IBlockPlaced
{
	private Block_Firework fireworkBlock;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this);
	}

	void IBlockPlaced.OnBlockPlaced()
	{
		fireworkBlock = GetComponent<Block_Firework>();
		NetworkIDManager.AddNetworkID(this, typeof(PlaceableFirework));
	}

	public override RGD Serialize_Save()
	{
		// A save can run before OnBlockPlaced has cached the block, so the component is fetched
		// here on demand.
		if (fireworkBlock == null)
		{
			fireworkBlock = GetComponent<Block_Firework>();
		}
		return new RGD_Block_Firework(RGDType.Block_Firework, fireworkBlock);
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.ThreeAxis_TranslateChange:
		case Messages.ThreeAxis_RotateChange:
			return fireworkBlock.rotationComponent.Deserialize(msg, remoteID);
		case Messages.FireworkBlock_LightFuse:
			return fireworkBlock.LightFuse();
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
