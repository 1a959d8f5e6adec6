/*
 * One interactive slot of a cooking table. Once the table calls Initialize, looking at the slot
 * shows a pickup or place prompt, and pressing Interact only raises OnPickupItem or OnInsertItem.
 * The held item changes only when InsertItem, RemoveItem or ClearItem is called. Those calls
 * update the shown model and, for the local player, the inventory and animation.
 * ThrowItemIntoPotAnimation plays the slot's cooking animation and clears the slot after a delay.
 */
using System;
using UnityEngine;
using FMODUnity;

[RequireComponent(typeof(RaycastInteractable))]
public class CookingTable_Slot : MonoBehaviour, IRaycastable
{
	public Action<Network_Player, CookingTable_Slot, ItemInstance> OnInsertItem;

	public Action<Network_Player, CookingTable_Slot, ItemInstance> OnPickupItem;

	[SerializeField]
	private int index;

	[SerializeField]
	private ItemObjectEnabler objectEnabler;

	[SerializeField]
	private Animator anim;

	[SerializeField]
	private float hideItemDelay;

	[SerializeField]
	[EventRef]
	private string eventRef_plums = string.Empty;

	private ItemInstance currentItem;

	private CookingTable cookingPot;

	/// <summary>
	/// Guards the ray callbacks, since cookingPot stays null until Initialize runs.
	/// </summary>
	private bool initialized;

	public ItemInstance CurrentItem
	{
		get
		{
			return currentItem;
		}
	}

	public bool HasItem
	{
		get
		{
			return CurrentItem != null;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
	}

	public void Initialize(CookingTable cookingPot)
	{
		initialized = true;
		this.cookingPot = cookingPot;
	}

	private void HandlePickup()
	{
		LocalizationParameters.itemX = currentItem.settings_Inventory.DisplayName;
		cookingPot.displayText.ShowText(Helper.GetTerm("Game/PickUpX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
		if (MyInput.GetButtonDown("Interact"))
		{
			cookingPot.displayText.HideDisplayTexts();
			// The slot itself is left unchanged here; it only empties when RemoveItem or ClearItem
			// runs.
			OnPickupItem(cookingPot.localPlayer, this, currentItem);
		}
	}

	private void HandleInsertion()
	{
		ItemInstance selectedHotbarItem = cookingPot.localPlayer.Inventory.GetSelectedHotbarItem();
		if (selectedHotbarItem == null || !selectedHotbarItem.Valid)
		{
			return;
		}
		// Items the model enabler cannot show are refused. Refused food gets a too-big notice, and
		// other items get no prompt.
		if (objectEnabler.DoesAcceptItem(selectedHotbarItem.baseItem))
		{
			LocalizationParameters.itemX = selectedHotbarItem.baseItem.settings_Inventory.DisplayName;
			cookingPot.displayText.ShowText(Helper.GetTerm("Game/PlaceItemX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
			if (MyInput.GetButtonDown("Interact"))
			{
				OnInsertItem(cookingPot.localPlayer, this, selectedHotbarItem);
			}
		}
		else if (selectedHotbarItem.baseItem.settings_consumeable.FoodType == FoodType.Food)
		{
			cookingPot.displayText.ShowText(Helper.GetTerm("Game/CookingToBig", false), 0, true, 0);
		}
	}

	public void Animation_HitWater()
	{
		if (!string.IsNullOrEmpty(eventRef_plums))
		{
			RuntimeManager.PlayOneShot(eventRef_plums, base.transform.position);
		}
	}

	public void InsertItem(Network_Player player, ItemInstance itemInstance)
	{
		// Stores a one-unit copy, so the slot holds a single item even when the hotbar stack is
		// larger.
		currentItem = itemInstance.Clone();
		currentItem.Amount = 1;
		objectEnabler.ActivateModel(currentItem.baseItem);
		// Only the peer whose player inserted pays the inventory cost; other peers just show the
		// model.
		if (player != null && player.IsLocalPlayer)
		{
			player.Inventory.RemoveItemUses(itemInstance.UniqueName, itemInstance.Uses, false);
			cookingPot.displayText.HideDisplayTexts();
			player.Animator.SetAnimation(PlayerAnimation.Trigger_Plant, false);
		}
	}

	public void RemoveItem(Network_Player player)
	{
		if (player != null && player.IsLocalPlayer)
		{
			if (HasItem)
			{
				player.Inventory.AddItem(currentItem, true);
			}
			player.Animator.SetAnimation(PlayerAnimation.Trigger_GrabItem, false);
		}
		// Runs on every peer so the model disappears everywhere, whoever took the item.
		ClearItem();
	}

	public void ClearItem()
	{
		currentItem = null;
		objectEnabler.DeActivateAllModels();
	}

	public void ThrowItemIntoPotAnimation()
	{
		if (anim != null)
		{
			// The trigger name carries the slot index; for example, index 2 fires StartCooking_2.
			anim.SetTrigger("StartCooking_" + Index);
		}
		// ClearItem is invoked by name after hideItemDelay seconds, so the model stays visible
		// while the animation plays.
		Invoke("ClearItem", hideItemDelay);
	}

	public void OnIsRayed()
	{
		if (initialized)
		{
			if (CanvasHelper.ActiveMenu != 0 || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
			{
				cookingPot.displayText.HideDisplayTexts();
			}
			else if (HasItem)
			{
				HandlePickup();
			}
			else
			{
				HandleInsertion();
			}
		}
	}

	public void OnRayEnter()
	{
	}

	public void OnRayExit()
	{
		if (initialized && cookingPot.displayText != null)
		{
			cookingPot.displayText.HideDisplayTexts();
		}
	}
}
