/*
 * A seat block that registers with the network ID manager on placement and unregisters on destroy,
 * passing sit and stand-up messages to its player seat. It saves as a plain block record built
 * from its Block component.
 */
using Steamworks;
using UnityEngine;

public class Chair : MonoBehaviour_ID_Network, IBlockPlaced
{
	[SerializeField]
	private PlayerSeat multiplePlayerSeat;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID((MonoBehaviour_ID_Network)this, typeof(Chair));
	}

	void IBlockPlaced.OnBlockPlaced()
	{
		NetworkIDManager.AddNetworkID((MonoBehaviour_ID_Network)this, typeof(Chair));
	}

	public override RGD Serialize_Save()
	{
		return new RGD_Block(RGDType.Block, GetComponent<Block>());
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		// Sit and stand-up go to the seat; any other type returns false without calling the base
		// handler.
		return msg.Type switch
		{
			Messages.MultiplePlayerSeat_Sit => multiplePlayerSeat.HandleDeserialize(msg, remoteID), 
			Messages.MultiplePlayerSeat_StandUp => multiplePlayerSeat.HandleDeserialize(msg, remoteID), 
			_ => false, 
		};
	}
}
