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

	public static void RemovePickupItemNetwork(PickupItem_Networked pickupNetwork, CSteamID pickupPlayerID = default(CSteamID))
	{
		instance.PickupLocal(pickupNetwork, pickupPlayerID);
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
