using Steamworks;
using UnityEngine;

public class SharkBaitThrower : MonoBehaviour
{
	[HideInInspector]
	public SharkBait currentSharkBait;

	[SerializeField]
	private SharkBait sharkBaitPrefab;

	[SerializeField]
	private Transform handParent;

	[SerializeField]
	private float throwForce = 10f;

	private Network_Player playerNetwork;

	private void Start()
	{
		playerNetwork = GetComponentInParent<Network_Player>();
	}

	private void Update()
	{
		if (currentSharkBait != null && BlockCreator.GetPlacedBlocks().Contains(currentSharkBait))
		{
			if (!currentSharkBait.IsReleased)
			{
				currentSharkBait.Release(Vector3.zero);
			}
			currentSharkBait = null;
		}
		bool holdingBait = playerNetwork.PlayerItemManager.useItemController.GetCurrentItemInHand() == sharkBaitPrefab.buildableItem;
		if (holdingBait && currentSharkBait == null)
		{
			currentSharkBait = Instantiate(sharkBaitPrefab, handParent);
			currentSharkBait.transform.localPosition = Vector3.zero;
		}
		else if (!holdingBait && currentSharkBait != null && !currentSharkBait.IsReleased)
		{
			Destroy(currentSharkBait.gameObject);
			currentSharkBait = null;
		}
		if (holdingBait && playerNetwork.IsLocalPlayer && !currentSharkBait.IsReleased && CanvasHelper.ActiveMenu == MenuType.None && MyInput.GetButtonDown("LMB"))
		{
			Throw();
		}
	}

	private void Throw()
	{
		currentSharkBait.Release(playerNetwork.CameraTransform.forward * throwForce);
		playerNetwork.Inventory.RemoveSelectedHotSlotItem(1);
		Message_SharkBait message = new Message_SharkBait(Messages.Shark_Bait, playerNetwork);
		if (Dravelin_Network.IsHost)
		{
			if (playerNetwork.Deserialize(message, playerNetwork.steamID))
			{
				playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
			}
		}
		else
		{
			playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}
}
