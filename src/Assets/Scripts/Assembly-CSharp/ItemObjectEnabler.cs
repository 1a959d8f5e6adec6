/*
 * Shows or hides per-item models through a serialized list of item/model pairs, matching items by
 * UniqueIndex rather than by reference. The activate methods set every pair's model, so showing
 * one hides the rest, while DeActivateModel changes only the first match. The query methods read
 * the same list to report whether an item is accepted or visible, or which model it maps to. Null
 * entries in the list are skipped by every loop.
 */
using UnityEngine;

public class ItemObjectEnabler : MonoBehaviour
{
	[SerializeField]
	private ItemModelConnection[] itemConnections;

	public void ActivateAllModels()
	{
		if (itemConnections == null)
		{
			return;
		}
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null)
			{
				itemModelConnection.SetActive(value: true);
			}
		}
	}

	public void DeActivateAllModels()
	{
		if (itemConnections == null)
		{
			return;
		}
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null)
			{
				itemModelConnection.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// The pair at modelIndex is shown and all others are hidden; an out-of-range index hides every
	/// model.
	/// </summary>
	public void ActivateModel(int modelIndex)
	{
		if (itemConnections == null)
		{
			return;
		}
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null)
			{
				itemModelConnection.SetActive(i == modelIndex);
			}
		}
	}

	/// <summary>
	/// Every pair whose item has a different UniqueIndex is hidden, and every pair sharing the
	/// given item's index is shown.
	/// </summary>
	public void ActivateModel(Item_Base item)
	{
		if (itemConnections == null || item == null)
		{
			return;
		}
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null)
			{
				itemModelConnection.SetActive(itemModelConnection.item.UniqueIndex == item.UniqueIndex);
			}
		}
	}

	/// <summary>
	/// Stops at the first matching pair, so a later pair with the same UniqueIndex keeps its state.
	/// </summary>
	public void DeActivateModel(Item_Base item)
	{
		if (itemConnections == null || item == null)
		{
			return;
		}
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null && itemModelConnection.item.UniqueIndex == item.UniqueIndex)
			{
				itemModelConnection.SetActive(value: false);
				break;
			}
		}
	}

	public bool IsItemActive(Item_Base item)
	{
		if (itemConnections == null)
		{
			return false;
		}
		ItemModelConnection[] array = itemConnections;
		foreach (ItemModelConnection itemModelConnection in array)
		{
			// Uses activeInHierarchy, so a model that is enabled but sits under an inactive parent
			// counts as not active.
			if (itemModelConnection != null && itemModelConnection.item.UniqueIndex == item.UniqueIndex && itemModelConnection.model.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	public bool DoesAcceptItem(Item_Base item)
	{
		for (int i = 0; i < itemConnections.Length; i++)
		{
			ItemModelConnection itemModelConnection = itemConnections[i];
			if (itemModelConnection != null && itemModelConnection.item.UniqueIndex == item.UniqueIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the serialized array itself, so changes to its entries affect this component.
	/// </summary>
	public ItemModelConnection[] GetObjectConnections()
	{
		return itemConnections;
	}

	/// <summary>
	/// Returns the first matching pair's model, or null when the list or item is null or nothing
	/// matches.
	/// </summary>
	public GameObject GetModelFromItem(Item_Base item)
	{
		if (itemConnections == null || item == null)
		{
			return null;
		}
		ItemModelConnection[] array = itemConnections;
		foreach (ItemModelConnection itemModelConnection in array)
		{
			if (itemModelConnection != null && itemModelConnection.item.UniqueIndex == item.UniqueIndex)
			{
				return itemModelConnection.model;
			}
		}
		return null;
	}
}
