using System.Collections.Generic;
using UnityEngine;

public class ItemCollector : MonoBehaviour
{
	[SerializeField]
	private int maxNumberOfItems = 10;

	public List<PickupItem_Networked> collectedItems = new List<PickupItem_Networked>();

	private void OnTriggerEnter(Collider other)
	{
		PickupItem pickupItem = other.GetComponentInParent<PickupItem>();
		if (pickupItem == null || pickupItem.networkID == null || pickupItem.pickupItemType != PickupItemType.Default || collectedItems.Count >= maxNumberOfItems || collectedItems.Contains(pickupItem.networkID))
		{
			return;
		}
		collectedItems.Add(pickupItem.networkID);
		pickupItem.transform.SetParent(transform, true);
	}

	public void AddCollectedItemsToPlayer(Network_Player player)
	{
		foreach (PickupItem_Networked item in collectedItems)
		{
			if (item != null)
			{
				PickupObjectManager.RemovePickupItem(item, player.steamID);
			}
		}
		collectedItems.Clear();
	}
}
