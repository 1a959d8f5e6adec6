using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class BlueprintComponent : MonoBehaviour
{
	[SerializeField]
	private Image blueprintImage;

	private Network_Player playerNetwork;

	private Item_Base currentBlueprint;

	private void Start()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	private void Update()
	{
		if (playerNetwork == null || !playerNetwork.IsLocalPlayer)
		{
			return;
		}
		Item_Base item = playerNetwork.PlayerItemManager.useItemController.GetCurrentItemInHand();
		if (item == null || !item.settings_recipe.IsBlueprint || item == currentBlueprint)
		{
			return;
		}
		Message_Item message = new Message_Item(Messages.Blueprint_Switch, playerNetwork, item.UniqueIndex);
		SetBlueprint(message);
		if (Dravelin_Network.IsHost)
		{
			playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public void SetBlueprint(Message_Item message)
	{
		currentBlueprint = ItemManager.GetItemByIndex(message.itemIndex);
		if (blueprintImage != null && currentBlueprint != null)
		{
			blueprintImage.sprite = currentBlueprint.settings_recipe.BlueprintItem.settings_Inventory.Sprite;
		}
	}
}
