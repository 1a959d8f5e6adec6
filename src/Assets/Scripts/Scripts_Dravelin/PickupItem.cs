/*
 * Holds what a pickup-able world object yields and how it links to the network. It also resolves a
 * display name, in order, from a valid item instance, then a localized pickupTerm, then the first
 * yield item's name, then a generic term.
 */
using System;
using UnityEngine;

public class PickupItem : MonoBehaviour
{
	public PickupItemType pickupItemType;

	public bool canBePickedUp = true;

	public string pickupTerm;

	[SerializeField]
	protected string lastLocalizedTerm;

	[SerializeField]
	protected string lastLocalizedPickupName;

	public YieldHandler yieldHandler;

	[HideInInspector]
	public ItemInstance itemInstance;

	public PickupItem_Networked networkID;

	public bool requiresHands;

	public RandomDropper dropper;

	public Pickup_Specific[] specificPickups;

	public bool isDropped = false;

	public string PickupName => GetPickupName();

	public virtual void Start()
	{
	}

	private void OnInspectorExtension()
	{
		GUILayout.Label("Pickup name: " + GetPickupName());
	}

	public void EditorAssignSpecificPickups()
	{
		specificPickups = GetComponentsInChildren<Pickup_Specific>();
	}

	protected virtual string GetPickupName()
	{
		if (itemInstance != null && itemInstance.Valid)
		{
			return itemInstance.settings_Inventory.DisplayName;
		}
		if (!string.IsNullOrEmpty(pickupTerm))
		{
			string term = Helper.GetTerm(pickupTerm, false);
			if (term.IsNullOrEmpty())
			{
				return string.Empty;
			}
			// The localized text is cached, and it is re-parsed only when it changes. When it
			// contains '@', the name is the part before the first '@'; for example, "Crate@x"
			// gives "Crate".
			if (lastLocalizedTerm.IsNullOrEmpty() || !lastLocalizedTerm.Equals(term))
			{
				if (term.Contains("@"))
				{
					lastLocalizedTerm = term;
					string[] array = term.Split('@');
					if (array.ContainsItems())
					{
						lastLocalizedPickupName = array[0];
						return lastLocalizedPickupName;
					}
				}
				else
				{
					lastLocalizedTerm = term;
					lastLocalizedPickupName = term;
					return lastLocalizedPickupName;
				}
			}
			else
			{
				return lastLocalizedPickupName;
			}
			// Reached when splitting produced no parts.
			return string.Empty;
		}
		if (yieldHandler != null && yieldHandler.Yield.Count > 0 && yieldHandler.Yield[0] != null)
		{
			return yieldHandler.Yield[0].item.settings_Inventory.DisplayName;
		}
		return Helper.GetTerm("Item/Item", false);
	}
}
