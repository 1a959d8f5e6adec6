using UnityEngine;

public class HarvestableTree : MonoBehaviour
{
	[SerializeField]
	private Cost[] yieldPerHit;

	[SerializeField]
	private int hitsToFell = 5;

	private int hits;

	public bool Harvest(PlayerInventory inventory)
	{
		hits++;
		if (inventory != null)
		{
			foreach (Cost cost in yieldPerHit)
			{
				inventory.AddItem(cost.item.UniqueName, cost.amount);
			}
		}
		if (hits >= hitsToFell)
		{
			NetworkIDManager.RemoveNetworkID(GetComponent<PickupItem_Networked>());
			GetComponent<PickupItem_Networked>().HandleOnPickedUp();
		}
		return true;
	}
}
