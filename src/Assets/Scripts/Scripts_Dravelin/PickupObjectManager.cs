using Steamworks;
using UnityEngine;

public class PickupObjectManager : MonoBehaviour_Network
{
	private static PickupObjectManager instance;

	private Dravelin_Network network;

	private void Awake()
	{
		instance = this;
		ComponentManager<PickupObjectManager>.Value = this;
	}

	private void Start()
	{
		network = ComponentManager<Dravelin_Network>.Value;
		if (Dravelin_Network.IsHost && GameManager.IsInNewGame)
		{
			NetworkUpdateManager.SetIndexForBehaviour(this);
			NetworkUpdateManager.AddBehaviour(this);
		}
	}

	public override void Serialize_Create()
	{
		AddMessage(new Message_PickupManager_Create(Messages.CreateNetworkPickupManager, this));
	}

	public static void RemovePickupItem(PickupItem_Networked pickupNetwork, CSteamID pickupPlayerID = default(CSteamID))
	{
		if (pickupNetwork.networkBehaviour != null)
		{
			pickupNetwork.networkBehaviour.Kill();
		}
		instance.PickupLocal(pickupNetwork, pickupPlayerID);
	}

	/// <summary>Picks the item up here and tells the others: a joiner tells the host, which tells the rest.</summary>
	public static void RemovePickupItemNetwork(PickupItem_Networked pickupNetwork, CSteamID pickupPlayerID = default(CSteamID))
	{
		Message_NetworkBehaviour_ID_SteamID msg = new Message_NetworkBehaviour_ID_SteamID(Messages.PickupManager_RemovePickup, instance, pickupNetwork.ObjectIndex, pickupPlayerID);
		if (Dravelin_Network.IsHost)
		{
			instance.network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			instance.network.SendP2P(instance.network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		instance.PickupLocal(pickupNetwork, pickupPlayerID);
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		Message_NetworkBehaviour_ID_SteamID msgPickup = msg as Message_NetworkBehaviour_ID_SteamID;
		if (msg.Type != Messages.PickupManager_RemovePickup || msgPickup == null)
		{
			return base.Deserialize(msg, remoteID);
		}
		PickupItem_Networked pickupNetwork = NetworkIDManager.GetNetworkIDFromObjectIndex<PickupItem_Networked>(msgPickup.NetworkID_ObjectIndex);
		if (pickupNetwork == null || !pickupNetwork.CanBePickedUp())
		{
			return false;
		}
		PickupLocal(pickupNetwork, msgPickup.SteamID);
		return true;
	}

	private void PickupLocal(PickupItem_Networked pickupNetwork, CSteamID pickupPlayerID)
	{
		if (!pickupNetwork.CanBePickedUp())
		{
			return;
		}
		Network_Player player = network.GetPlayerFromID(pickupPlayerID);
		if (player != null && player.IsLocalPlayer)
		{
			player.PickupScript.AddItemToInventory(pickupNetwork.PickupItem);
		}
		pickupNetwork.OnPickedUp?.Invoke();
		if (pickupNetwork.stopTrackingOnPickup)
		{
			NetworkIDManager.RemoveNetworkID(pickupNetwork);
		}
		pickupNetwork.HandleOnPickedUp();
	}
}
