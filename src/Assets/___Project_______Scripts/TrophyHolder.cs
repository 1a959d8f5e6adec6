using System;
using Steamworks;
using UnityEngine;

public class TrophyHolder : MonoBehaviour_ID_Network, IRaycastable
{
	[Serializable]
	public class TrophyModel
	{
		public Item_Base item;

		public GameObject model;
	}

	[SerializeField]
	private TrophyModel[] trophyModels;

	private Item_Base currentTrophy;

	private CanvasHelper canvas;

	public void OnBlockPlaced()
	{
		canvas = ComponentManager<CanvasHelper>.Value;
		NetworkIDManager.AddNetworkID(this, typeof(TrophyHolder));
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		NetworkIDManager.RemoveNetworkID(this, typeof(TrophyHolder));
	}

	public void OnIsRayed()
	{
		Network_Player localPlayer = ComponentManager<Network_Player>.Value;
		ItemInstance handItem = localPlayer.Inventory.GetSelectedHotbarItem();
		if (currentTrophy != null || handItem == null || GetTrophyModel(handItem.baseItem) == null || CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
		{
			canvas.displayTextManager.HideDisplayTexts();
			return;
		}
		canvas.displayTextManager.ShowText(Helper.GetTerm("Game/PlaceTrophy", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
		if (MyInput.GetButtonDown("Interact"))
		{
			canvas.displayTextManager.HideDisplayTexts();
			PlaceTrophyNetworked(localPlayer, handItem.baseItem);
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (canvas != null)
		{
			canvas.displayTextManager.HideDisplayTexts();
		}
	}

	private TrophyModel GetTrophyModel(Item_Base item)
	{
		return Array.Find(trophyModels, trophy => item != null && trophy.item.UniqueIndex == item.UniqueIndex);
	}

	public bool PlaceTrophy(Network_Player player, Item_Base trophy)
	{
		TrophyModel trophyModel = GetTrophyModel(trophy);
		if (currentTrophy != null || trophyModel == null)
		{
			return false;
		}
		currentTrophy = trophy;
		trophyModel.model.SetActive(true);
		if (player != null && player.IsLocalPlayer)
		{
			player.Inventory.RemoveItem(trophy.UniqueName, 1);
		}
		return true;
	}

	public void PlaceTrophyNetworked(Network_Player player, Item_Base trophy)
	{
		Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
		Message_TrophyHolder message = new Message_TrophyHolder(Messages.TrophyHolder_Place, network.NetworkIDManager, ObjectIndex, (player != null) ? player.steamID : new CSteamID(0uL), trophy.UniqueIndex);
		if (Dravelin_Network.IsHost)
		{
			if (PlaceTrophy(player, trophy))
			{
				network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
		else
		{
			network.SendP2P(network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		if (msg.Type == Messages.TrophyHolder_Place)
		{
			Message_TrophyHolder message = msg as Message_TrophyHolder;
			return PlaceTrophy(ComponentManager<Dravelin_Network>.Value.GetPlayerFromID(message.SteamID), ItemManager.GetItemByIndex(message.trophyItemIndex));
		}
		return base.Deserialize(msg, remoteID);
	}
}

[Serializable]
public class Message_TrophyHolder : Message_NetworkBehaviour_ID_SteamID
{
	public int trophyItemIndex;

	public Message_TrophyHolder(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, int trophyItemIndex) : base(type, behaviour, networkID_ObjectIndex, steamID)
	{
		this.trophyItemIndex = trophyItemIndex;
	}
}
