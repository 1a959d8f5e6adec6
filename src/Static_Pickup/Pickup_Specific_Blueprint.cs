/*
 * When picked up, may grant one random blueprint. It does so only after enough play time, and only
 * if the research table has not already researched the item.
 */
using UnityEngine;

public class Pickup_Specific_Blueprint : Pickup_Specific
{
	[SerializeField]
	private float requiredTimePlayed;

	[SerializeField]
	private RandomDropper blueprintDropper;

	public override void PickupSpecific(PlayerInventory inventory)
	{
		base.PickupSpecific(inventory);
		// requiredTimePlayed is multiplied by 60 before the comparison; for example, 5 requires
		// TimePlayed ≥ 300. Zero or a negative value skips the check.
		if (inventory == null || (requiredTimePlayed > 0f && GameManager.TimePlayed < requiredTimePlayed * 60f))
		{
			return;
		}
		Item_Base randomItem = blueprintDropper.GetRandomItem();
		if (!(randomItem != null))
		{
			return;
		}
		Inventory_ResearchTable inventory_ResearchTable = ComponentManager<Inventory_ResearchTable>.Value;
		// With no research table present, the blueprint is always added.
		if (!inventory_ResearchTable || !inventory_ResearchTable.HasBeenResearched(randomItem))
		{
			inventory.AddItem(randomItem.UniqueName, 1);
		}
	}
}
