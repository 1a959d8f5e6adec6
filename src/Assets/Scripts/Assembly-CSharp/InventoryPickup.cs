using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryPickup : MonoBehaviour
{
	private class PickupEntry
	{
		public Item_Base item;

		public int amount;

		public float timeShown;
	}

	[SerializeField]
	private Text pickupText;

	[SerializeField]
	private float displayTime = 3f;

	private readonly List<PickupEntry> entries = new List<PickupEntry>();

	private void Update()
	{
		if (entries.RemoveAll(entry => Time.time - entry.timeShown > displayTime) > 0)
		{
			Refresh();
		}
	}

	public void ShowItem(string uniqueItemName, int amount)
	{
		Item_Base item = ItemManager.GetItemByName(uniqueItemName);
		if (item == null)
		{
			return;
		}
		PickupEntry entry = entries.Find(e => e.item == item);
		if (entry == null)
		{
			entry = new PickupEntry { item = item };
			entries.Add(entry);
		}
		entry.amount += amount;
		entry.timeShown = Time.time;
		Refresh();
	}

	private void Refresh()
	{
		List<string> lines = entries.ConvertAll(entry => "+" + entry.amount + " " + entry.item.settings_Inventory.DisplayName);
		pickupText.text = string.Join("\n", lines);
	}
}
