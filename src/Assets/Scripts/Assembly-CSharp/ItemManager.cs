using UnityEngine;

public static class ItemManager
{
	private static Item_Base[] allItems;

	public static Item_Base[] GetAllItems()
	{
		if (allItems == null)
		{
			allItems = Resources.LoadAll<Item_Base>("IItems");
		}
		return allItems;
	}

	public static Item_Base GetItemByIndex(int uniqueIndex)
	{
		foreach (Item_Base item in GetAllItems())
		{
			if (item.UniqueIndex == uniqueIndex)
			{
				return item;
			}
		}
		return null;
	}

	public static Item_Base GetItemByName(string uniqueName)
	{
		foreach (Item_Base item in GetAllItems())
		{
			if (item.UniqueName == uniqueName)
			{
				return item;
			}
		}
		return null;
	}
}
