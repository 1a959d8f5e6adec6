/*
 * Drives a water purifier built on the cooking stand. Each frame it sizes two fluid visuals from
 * the slot states. It also handles filling a held fluid container from a slot. CheckForCollecting
 * shows the prompt to the local player and, on Interact, either collects at once and broadcasts
 * (host) or sends the request to the host (client). CollectItem then applies the result on each
 * peer, and it changes inventory only for the local player. Both methods test the same two
 * held-item cases, so the prompt lines up with what collection accepts.
 */
using UnityEngine;

public class CookingStand_Purifier : CookingStand
{
	// require a reference to the fluid to update
	[SerializeField] private FluidComponent freshWater = null;
	[SerializeField] private FluidComponent saltWater = null;

    /// <summary>
    /// Salt water reflects slots still working and fresh water reflects finished slots. For
    /// example, with two slots busy and not complete and one slot complete, salt water gets step 2
    /// and fresh water step 1. A count of zero hides that fluid instead of setting step 0.
    /// </summary>
    protected override void Update()
	{
        base.Update();
		if (saltWater != null)
		{
			int activeSlotCount = GetActiveSlotCount();
			if (activeSlotCount == 0)
			{
				saltWater.HideFluid(false);
			}
			else
			{
				saltWater.SetStep(activeSlotCount);
			}
		}

		if (freshWater != null)
		{
			int completeSlotCount = GetCompleteSlotCount();
			if (completeSlotCount == 0)
			{
				freshWater.HideFluid(false);
			}
			else
			{
				freshWater.SetStep(completeSlotCount);
			}
		}
	}

	public override bool CollectItem(CookingSlot cookingSlot, bool localPlayer)
	{
		if (cookingSlot == null)
		{
			return false;
		}

		// Remote peers only clear the slot, because inventory changes happen only on the
		// collecting player's own machine. When the slot has a connected slot, that connected slot
		// is reset instead of this one.
		if (!localPlayer)
		{
            if (cookingSlot.connectedSlot != null)
            {
				cookingSlot.connectedSlot.ResetSlot();
            }
            else
            {
				cookingSlot.ResetSlot();
            }
			return true;
		}

		if (playerNetwork == null || this.playerNetwork.Inventory == null)
		{
			return false;
		}

		ItemInstance selectedHotbarItem = playerNetwork.Inventory.GetSelectedHotbarItem();
		// Only fluid consumables can collect, so an empty hand or any other item is refused.
		if (selectedHotbarItem == null || selectedHotbarItem.settings_consumeable == null || selectedHotbarItem.settings_consumeable.FoodForm != FoodForm.Fluid)
		{
			return false;
		}

		// A held fresh item is swapped for its own cooking result. One item is removed from the
		// selected hotbar slot, the result is added into that same slot, and its uses are set to
		// 1.
		if (selectedHotbarItem.settings_consumeable.FoodType == FoodType.Fresh)
		{
			Item_Base result = selectedHotbarItem.settings_cookable.CookingResult.item;
			Slot result2 = this.playerNetwork.Inventory.GetSelectedHotbarSlot();

			if (result == null || result2 == null)
			{
				return false;
			}

			this.playerNetwork.Inventory.RemoveSelectedHotSlotItem(1);
			this.playerNetwork.Inventory.AddItem(result.UniqueName, result2, 1);
			result2.SetUses(1);

            if (cookingSlot.connectedSlot != null)
            {
				cookingSlot.connectedSlot.ResetSlot();
            }
            else
            {
				cookingSlot.ResetSlot();
            }

			return true;
		}

		if (selectedHotbarItem == null)
		{
			return false;
		}

		// Otherwise the held item gains one use, but only if its food type matches the type this
		// slot's item cooks into and it is not already at maximum uses.
		Cost cookingResult = cookingSlot.CurrentItem.settings_cookable.CookingResult;
		if (selectedHotbarItem.settings_consumeable.FoodType == cookingResult.item.settings_consumeable.FoodType && !selectedHotbarItem.HasMaxUses)
		{
			this.playerNetwork.Inventory.GetSelectedHotbarSlot().IncrementUses(1, true);

            if (cookingSlot.connectedSlot != null)
            {
				cookingSlot.connectedSlot.ResetSlot();
            }
            else
            {
				cookingSlot.ResetSlot();
            }

			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs while the local player targets a slot. It checks the same two held-item cases as
	/// CollectItem, so the Interact prompt appears only for an item that collection would consider.
	/// </summary>
	protected override void CheckForCollecting(CookingSlot slot)
	{
		ItemInstance selectedHotbarItem = playerNetwork.Inventory.GetSelectedHotbarItem();
		if (selectedHotbarItem != null && selectedHotbarItem.settings_consumeable.FoodForm == FoodForm.Fluid)
		{
			Cost cookingResult = slot.CurrentItem.settings_cookable.CookingResult;
			ButtonSettings buttonSettings = MyInput.Keybinds["Interact"];
			if (selectedHotbarItem.settings_consumeable.FoodType == FoodType.Fresh)
			{
				displayTextManager.ShowText(Helper.GetTerm("Game/FillWater", true), buttonSettings.MainKey, 0, 0, true);
				if (MyInput.GetButtonDown("Interact"))
				{
					displayTextManager.HideDisplayTexts();
					Message_CookingStand_Collect message_CookingStand_Collect = new Message_CookingStand_Collect(Messages.CookingStandManager_CollectItem, cookingstandManager, this, slot);
					// The host collects through the manager right away and broadcasts to the
					// others; a client only sends the request to the host.
					if (Dravelin_Network.IsHost)
					{
						playerNetwork.Network.RPC(message_CookingStand_Collect, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
						cookingstandManager.CollectItem(this, slot);
					}
					else
					{
						playerNetwork.Network.SendP2P(playerNetwork.Network.HostID, message_CookingStand_Collect, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}
				}
			}
			else if (selectedHotbarItem.settings_consumeable.FoodType == cookingResult.item.settings_consumeable.FoodType && !selectedHotbarItem.HasMaxUses)
			{
				displayTextManager.ShowText(Helper.GetTerm("Game/FillWater", true), buttonSettings.MainKey, 0, 0, true);
				if (MyInput.GetButtonDown("Interact"))
				{
					displayTextManager.HideDisplayTexts();
					Message_CookingStand_Collect message_CookingStand_Collect2 = new Message_CookingStand_Collect(Messages.CookingStandManager_CollectItem, cookingstandManager, this, slot);
					if (Dravelin_Network.IsHost)
					{
						playerNetwork.Network.RPC(message_CookingStand_Collect2, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
						cookingstandManager.CollectItem(this, slot);
					}
					else
					{
						playerNetwork.Network.SendP2P(playerNetwork.Network.HostID, message_CookingStand_Collect2, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}
				}
			}
		}
		else
		{
			displayTextManager.HideDisplayTexts();
		}
	}

	/// <summary>
	/// Counts slots that are busy but not yet complete; an empty slot array gives 0.
	/// </summary>
	private int GetActiveSlotCount()
	{
		int amount = 0;

		for (int i = 0; i < cookingSlots.Length; i++)
		{
			bool isBusyAndNotCompleted = cookingSlots[i].IsBusy && !cookingSlots[i].IsComplete;

			if (isBusyAndNotCompleted)
			{
				amount += 1;
			}
		}

		return amount;
	}

	/// <summary>
	/// Counts complete slots without looking at their busy state.
	/// </summary>
	private int GetCompleteSlotCount()
	{
		int amount = 0;

		for (int i = 0; i < cookingSlots.Length; i++)
		{
			if (cookingSlots[i].IsComplete)
			{
				amount += 1;
			}
		}

		return amount;
	}
}
