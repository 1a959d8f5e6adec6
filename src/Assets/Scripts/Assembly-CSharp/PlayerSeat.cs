using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class PlayerSeat : MonoBehaviour, IRaycastable
{
	[SerializeField]
	private MonoBehaviour_ID_Network networkBehaviour;

	[SerializeField]
	private AttachPlayer[] seats;

	private Dravelin_Network network;

	private CanvasHelper canvas;

	private void Start()
	{
		network = ComponentManager<Dravelin_Network>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
	}

	private void Update()
	{
		Network_Player localPlayer = ComponentManager<Network_Player>.Value;
		if (localPlayer != null && GetSeatOfPlayer(localPlayer) != null && CanvasHelper.ActiveMenu == MenuType.None && MyInput.GetButtonDown("Jump"))
		{
			SendSeatMessage(Messages.MultiplePlayerSeat_StandUp, localPlayer);
		}
	}

	public void OnIsRayed()
	{
		Network_Player localPlayer = ComponentManager<Network_Player>.Value;
		if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || GetSeatOfPlayer(null) == null)
		{
			canvas.displayTextManager.HideDisplayTexts();
			return;
		}
		canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Sit", true), MyInput.Keybinds["Interact"].MainKey);
		if (MyInput.GetButtonDown("Interact"))
		{
			canvas.displayTextManager.HideDisplayTexts();
			SendSeatMessage(Messages.MultiplePlayerSeat_Sit, localPlayer);
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		canvas.displayTextManager.HideDisplayTexts();
	}

	public bool HandleDeserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		Message_NetworkBehaviour_ID_SteamID msgSeat = msg as Message_NetworkBehaviour_ID_SteamID;
		Network_Player player = network.GetPlayerFromID(Dravelin_Network.IsHost ? remoteID : msgSeat.SteamID);
		return player != null && (msg.Type == Messages.MultiplePlayerSeat_Sit ? Sit(player) : StandUp(player));
	}

	private void SendSeatMessage(Messages type, Network_Player player)
	{
		if (!(type == Messages.MultiplePlayerSeat_Sit ? Sit(player) : StandUp(player)))
		{
			return;
		}
		Message_NetworkBehaviour_ID_SteamID message = new Message_NetworkBehaviour_ID_SteamID(type, network.NetworkIDManager, networkBehaviour.ObjectIndex, player.steamID);
		if (Dravelin_Network.IsHost)
		{
			network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	private bool Sit(Network_Player player)
	{
		AttachPlayer seat = GetSeatOfPlayer(null);
		return GetSeatOfPlayer(player) == null && seat != null && seat.StartCarryingPlayer(player);
	}

	private bool StandUp(Network_Player player)
	{
		AttachPlayer seat = GetSeatOfPlayer(player);
		if (seat == null)
		{
			return false;
		}
		seat.StopCarryingPlayer(true);
		return true;
	}

	private AttachPlayer GetSeatOfPlayer(Network_Player player)
	{
		foreach (AttachPlayer seat in seats)
		{
			if (seat.carriedPlayer == player)
			{
				return seat;
			}
		}
		return null;
	}
}
