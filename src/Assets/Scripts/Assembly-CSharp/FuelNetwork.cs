/*
 * Lets players add fuel items to a Fuel component and keeps fuel counts in step over the network.
 * Looking at it with the fuel item in inventory shows a place prompt. Pressing Interact adds one
 * unit on the host and broadcasts it, or sends a request to the host on a client. The host also
 * subscribes to burn events and broadcasts each consumed unit as a -1 increment. Incoming fuel
 * messages go through OnFuelMessage, routed by the reciever's object index.
 */
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(Fuel))]
[RequireComponent(typeof(RaycastInteractable))]
public class FuelNetwork : MonoBehaviour, IRaycastable
{
	[SerializeField]
	private MonoBehaviour_ID reciever;

	private Fuel fuel;

	private Dravelin_Network network;

	private Network_Player localPlayer;

	private DisplayTextManager displayText;

	public Fuel Fuel
	{
		get
		{
			return fuel;
		}
	}

	private void Awake()
	{
		fuel = GetComponent<Fuel>();
	}

	private void Start()
	{
		network = ComponentManager<Dravelin_Network>.Value;
		localPlayer = ComponentManager<Network_Player>.Value;
		displayText = ComponentManager<DisplayTextManager>.Value;
		if (Dravelin_Network.IsHost)
		{
			// Only the host burns fuel, so only it reports removals.
			fuel.OnFuelRemovedEvent += OnFuelRemoved;
		}
	}

	private void OnFuelRemoved()
	{
		Message_Fuel msg = new Message_Fuel(Messages.Fuel_Increment, network.NetworkIDManager, reciever.ObjectIndex, localPlayer.steamID, -1);
		network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
	}

	public bool OnFuelMessage(Message_Fuel msgFuel)
	{
		Network_Player playerFromID = network.GetPlayerFromID(msgFuel.SteamID);
		return AddFuel(playerFromID, msgFuel.incrementAmount);
	}

	private bool AddFuel(Network_Player player, int incrementAmount)
	{
		bool flag = incrementAmount > 0;
		if (fuel.HasMaxFuel() && flag)
		{
			// A full container refuses additions but still accepts removals.
			return false;
		}
		fuel.AddFuel(incrementAmount);
		if (flag && player != null)
		{
			// Only the player's own peer removes the item from the inventory; every peer plays the
			// animation.
			if (player.IsLocalPlayer)
			{
				player.Inventory.RemoveItem(fuel.fuelItem.UniqueName, incrementAmount);
			}
			player.Animator.SetAnimation(PlayerAnimation.Trigger_Plant, true);
		}
		return true;
	}

	public void OnIsRayed()
	{
		if (displayText == null)
		{
			displayText = ComponentManager<DisplayTextManager>.Value;
		}
		if (CanvasHelper.ActiveMenu != 0 || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance) || fuel.HasMaxFuel() || localPlayer == null)
		{
			displayText.HideDisplayTexts();
			return;
		}
		if (fuel == null || fuel.fuelItem == null)
		{
			return;
		}
		// The prompt needs at least one fuel item in the local inventory.
		int itemCount = localPlayer.Inventory.GetItemCount(fuel.fuelItem);
		if (!fuel.HasMaxFuel() && itemCount > 0)
		{
			LocalizationParameters.itemX = fuel.fuelItem.settings_Inventory.DisplayName;
			displayText.ShowText(Helper.GetTerm("Game/PlaceItemX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
			if (MyInput.GetButtonDown("Interact"))
			{
				Message_Fuel msg = new Message_Fuel(Messages.Fuel_Increment, network.NetworkIDManager, reciever.ObjectIndex, localPlayer.steamID, 1);
				if (Dravelin_Network.IsHost)
				{
					AddFuel(localPlayer, 1);
					network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
				else
				{
					// A client does not change its fuel here; it only asks the host.
					network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
			}
		}
		else
		{
			displayText.HideDisplayTexts();
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (displayText != null)
		{
			displayText.HideDisplayTexts();
		}
	}
}
