/*
 * Manages the local player's inventory: hotbar slots, backpack slots that only work while a
 * backpack is worn, and equipment slots kept in their own list. InitializeSlots puts the hotbar
 * slots at the front of allSlots, so the index ranges used by shift-move and GetSelectedHotbarSlot
 * map onto the hotbar. Every add, move, stack, swap or drop that may change the held slot calls
 * hotbar.ReselectCurrentSlot. Added blueprints are sent for research on the host, and equipment
 * slots can be saved to and restored from RGD_Slot arrays by their index.
 */
using FMODUnity;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInventory : Inventory
{
	[Header("Hotbar settings")]
	[HideInInspector]
	public Hotbar hotbar;

	[HideInInspector]
	public int hotslotCount;

	[Header("Equipment settings")]
	public List<Slot> backpackSlots = new List<Slot>();

	public List<Slot_Equip> equipSlots = new List<Slot_Equip>();

	[Header("Item description")]
	public Text itemNameText;

	public Text itemDescriptionText;

	public Image itemImage;

	private InventoryPickup inventoryPickup;

	private Network_Player playerNetwork;

	private bool backpackEquipped;

	protected override void Awake()
	{
		base.Awake();
		// Registers this instance as the shared PlayerInventory; Slot and other code look it up
		// through ComponentManager.
		ComponentManager<PlayerInventory>.Value = this;
		inventoryPickup = UnityEngine.Object.FindObjectOfType<InventoryPickup>();
		itemNameText.text = (itemDescriptionText.text = string.Empty);
		itemImage.enabled = false;
	}

	protected override void Start()
	{
		base.Start();
		playerNetwork = ComponentManager<Network_Player>.Value;
	}

	/// <summary>
	/// The hotbar's child slots are added before base.InitializeSlots so they come first in
	/// allSlots.
	/// </summary>
	protected override void InitializeSlots()
	{
		hotbar = UnityEngine.Object.FindObjectOfType<Hotbar>();
		allSlots.AddRange(hotbar.GetComponentsInChildren<Slot>());
		base.InitializeSlots();
		hotslotCount = 0;
		for (int i = 0; i < allSlots.Count; i++)
		{
			Slot slot = allSlots[i];
			if (slot.slotType == SlotType.Hotbar)
			{
				hotslotCount++;
			}
			if (slot.slotType == SlotType.Backpack)
			{
				backpackSlots.Add(slot);
			}
			// Equipment slots are moved out of allSlots into equipSlots, and i-- keeps the loop
			// from skipping the next slot after RemoveAt. This is why ContainsSlot checks
			// equipSlots on its own.
			if (slot.slotType == SlotType.Equipment)
			{
				equipSlots.Add(slot as Slot_Equip);
				allSlots.RemoveAt(i);
				i--;
			}
		}
		// OrderBy is a stable sort, so slots of the same type keep their order. ShiftMoveItem
		// treats indices below hotslotCount as the hotbar and depends on the hotbar slots staying
		// first.
		allSlots = allSlots.OrderBy((Slot s) => s.slotType).ToList();
		SetBackpackSlotState(state: false);
	}

	public void GiveStartingItems()
	{
		if (GameModeValueManager.GetCurrentGameModeValue().playerSpecificVariables.giveStartingItems)
		{
			AddItem("Hammer", 1);
			AddItem("Axe", 1);
			AddItem("PaintBrush", 1);
		}
		else
		{
			AddItem("Hook_Plastic", 1);
		}
		// For a dev user on the local player, the "DevHat" goes into the first empty equipment
		// slot and the "Backpack" into the second, then the loop stops; slots that already hold an
		// item are skipped.
		if (playerNetwork != null && playerNetwork.IsLocalPlayer && Cheat.IsUserDev(playerNetwork.steamID) && equipSlots.ContainsItems())
		{
			bool flag = false;
			bool flag2 = false;
			for (int i = 0; i < equipSlots.Count; i++)
			{
				Slot_Equip slot_Equip = equipSlots[i];
				if (!(slot_Equip != null) || !slot_Equip.IsEmpty)
				{
					continue;
				}
				if (!flag)
				{
					AddItem("DevHat", slot_Equip, 1);
					flag = true;
				}
				else
				{
					if (flag2)
					{
						break;
					}
					AddItem("Backpack", slot_Equip, 1);
					flag2 = true;
				}
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		// The Drop button drops the hovered slot's item unless that item is a backpack.
		if (Inventory.hoverSlot != null && !Inventory.hoverSlot.IsEmpty && Inventory.hoverSlot.itemInstance.settings_equipment.EquipType != EquipSlotType.Backpack && MyInput.GetButtonDown("Drop"))
		{
			DropItem(Inventory.hoverSlot);
		}
	}

	public override void AddItem(string uniqueItemName, int amount)
	{
		if (amount == 0)
		{
			return;
		}
		// Notes whether the held hotbar slot was empty before the add. If the add fills it, the
		// hotbar is reselected so the newly held item takes effect.
		Slot selectedHotbarSlot = GetSelectedHotbarSlot();
		bool isEmpty = selectedHotbarSlot.IsEmpty;
		base.AddItem(uniqueItemName, amount);
		if (isEmpty && !selectedHotbarSlot.IsEmpty)
		{
			hotbar.ReselectCurrentSlot();
		}
		inventoryPickup.ShowItem(uniqueItemName, amount);
		HandleNewItemAdded(uniqueItemName, amount);
	}

	public override void AddItem(string uniqueItemName, Slot slot, int amount)
	{
		if (amount == 0)
		{
			return;
		}
		Slot selectedHotbarSlot = GetSelectedHotbarSlot();
		bool isEmpty = selectedHotbarSlot.IsEmpty;
		base.AddItem(uniqueItemName, slot, amount);
		if (isEmpty && !selectedHotbarSlot.IsEmpty)
		{
			hotbar.ReselectCurrentSlot();
		}
		inventoryPickup.ShowItem(uniqueItemName, amount);
		HandleNewItemAdded(uniqueItemName, amount);
	}

	public override void AddItem(ItemInstance itemInstance, bool dropIfFull = true)
	{
		Slot selectedHotbarSlot = GetSelectedHotbarSlot();
		bool isEmpty = selectedHotbarSlot.IsEmpty;
		// The amount is read before the base call so that the popup and the blueprint check report
		// the amount that was requested.
		int amount = itemInstance.Amount;
		base.AddItem(itemInstance, dropIfFull);
		if (isEmpty && !selectedHotbarSlot.IsEmpty)
		{
			hotbar.ReselectCurrentSlot();
		}
		// The pickup popup only shows when dropIfFull is true; with false the item is still added
		// and still checked for research.
		if (dropIfFull)
		{
			inventoryPickup.ShowItem(itemInstance.UniqueName, amount);
		}
		HandleNewItemAdded(itemInstance.UniqueName, amount);
	}

	/// <summary>
	/// Sets off automatic research when a blueprint item enters the inventory and the research
	/// table can accept it. On the host, the blueprint is researched locally and then sent to the
	/// other players. On a client, only a request is sent to the host.
	/// </summary>
	public void HandleNewItemAdded(string uniqueItemName, int amountAdded)
	{
		// playerNetwork is set in Start, but this can run earlier, for example when starting items
		// are given, so it is fetched lazily here.
		if (playerNetwork == null)
		{
			playerNetwork = ComponentManager<Network_Player>.Value;
		}
		Item_Base itemByName = ItemManager.GetItemByName(uniqueItemName);
		if (!(itemByName != null) || !itemByName.settings_recipe.IsBlueprint)
		{
			return;
		}
		Inventory_ResearchTable value = ComponentManager<Inventory_ResearchTable>.Value;
		if (!(value != null) || !value.CanResearchBlueprint(itemByName))
		{
			return;
		}
		Message_ResearchTable_ResearchOrLearn message_ResearchTable_ResearchOrLearn = new Message_ResearchTable_ResearchOrLearn(Messages.ResearchBlueprint, playerNetwork, playerNetwork.steamID, itemByName.UniqueIndex);
		if (Dravelin_Network.IsHost)
		{
			value.ResearchBlueprint(itemByName);
			value.network.RPC(message_ResearchTable_ResearchOrLearn, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			value.network.SendP2P(value.network.HostID, message_ResearchTable_ResearchOrLearn, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public override void Clear()
	{
		base.Clear();
		foreach (Slot_Equip equipSlot in equipSlots)
		{
			equipSlot.Reset();
		}
	}

	/// <summary>
	/// With no second inventory open, shift-click moves items between the hotbar and the rest of
	/// the inventory. A hotbar item goes to the range hotslotCount..end; any other item goes to
	/// 0..hotslotCount. If the target slot holds a different or unstackable item, nothing happens.
	/// </summary>
	public override void ShiftMoveItem(Slot slot, PointerEventData eventData)
	{
		if (secondInventory == null && !slot.IsEmpty)
		{
			Slot slot2 = ((!hotbar.ContainsSlot(slot)) ? FindSuitableSlot(0, hotslotCount, slot.itemInstance.baseItem) : FindSuitableSlot(hotslotCount, allSlots.Count, slot.itemInstance.baseItem));
			if (slot2 == null)
			{
				return;
			}
			if (slot2.IsEmpty)
			{
				MoveSlotToEmpty(slot, slot2, slot.itemInstance.Amount);
				return;
			}
			if (slot.itemInstance.settings_Inventory.Stackable && slot.itemInstance.UniqueIndex == slot2.itemInstance.UniqueIndex)
			{
				StackSlots(slot, slot2, slot.itemInstance.Amount);
				return;
			}
		}
		else if (!slot.IsEmpty && secondInventory is Inventory_ResearchTable)
		{
			Slot slot3 = (secondInventory as Inventory_ResearchTable).activeTable.Slot;
			if (slot3.IsEmpty)
			{
				MoveSlotToEmpty(slot, slot3, slot.itemInstance.Amount);
			}
			else
			{
				SwitchSlots(slot, slot3);
			}
		}
		else
		{
			base.ShiftMoveItem(slot, eventData);
		}
	}

	protected override void MoveSlotToEmpty(Slot fromSlot, Slot toSlot, int amount)
	{
		// Backpack slots refuse items while no backpack is worn, which covers drags and
		// shift-moves alike.
		if (toSlot.slotType == SlotType.Backpack && !backpackEquipped)
		{
			return;
		}
		base.MoveSlotToEmpty(fromSlot, toSlot, amount);
		if (hotbar.IsSelectedHotSlot(fromSlot) || hotbar.IsSelectedHotSlot(toSlot))
		{
			hotbar.ReselectCurrentSlot();
		}
	}

	protected override void StackSlots(Slot fromSlot, Slot toSlot, int dragAmount)
	{
		base.StackSlots(fromSlot, toSlot, dragAmount);
		if (hotbar.IsSelectedHotSlot(fromSlot) || hotbar.IsSelectedHotSlot(toSlot))
		{
			hotbar.ReselectCurrentSlot();
		}
	}

	protected override void SwitchSlots(Slot fromSlot, Slot toSlot)
	{
		base.SwitchSlots(fromSlot, toSlot);
		if (hotbar.IsSelectedHotSlot(fromSlot) || hotbar.IsSelectedHotSlot(toSlot))
		{
			hotbar.ReselectCurrentSlot();
		}
	}

	/// <summary>
	/// Equipment slots are no longer in allSlots, so they are matched here before falling back to
	/// the base lookup.
	/// </summary>
	protected override bool ContainsSlot(Slot slot)
	{
		for (int i = 0; i < equipSlots.Count; i++)
		{
			if (equipSlots[i] == slot)
			{
				return true;
			}
		}
		return base.ContainsSlot(slot);
	}

	/// <summary>
	/// Sets both the GameObject and the slot's active flag, and stores the state that
	/// MoveSlotToEmpty checks.
	/// </summary>
	public void SetBackpackSlotState(bool state)
	{
		backpackEquipped = state;
		foreach (Slot allSlot in allSlots)
		{
			if (allSlot.slotType == SlotType.Backpack)
			{
				allSlot.gameObject.SetActiveSafe(state);
				allSlot.active = state;
			}
		}
	}

	public bool HasEquipmentOfTypeEquipped(EquipSlotType equipmentType)
	{
		return GetEquipmentSlotFromEquipmentType(equipmentType) != null;
	}

	/// <summary>
	/// Returns the first equipment slot holding a valid item of the given type, or null, which
	/// HasEquipmentOfTypeEquipped treats as not equipped.
	/// </summary>
	public Slot_Equip GetEquipmentSlotFromEquipmentType(EquipSlotType equipmentType)
	{
		if (equipSlots.ContainsItems())
		{
			for (int i = 0; i < equipSlots.Count; i++)
			{
				Slot_Equip slot_Equip = equipSlots[i];
				if (!(slot_Equip == null) && slot_Equip.HasValidItemInstance() && slot_Equip.itemInstance.settings_equipment.EquipType == equipmentType)
				{
					return slot_Equip;
				}
			}
		}
		return null;
	}

	public bool RemoveDurabillityFromHotSlot(int durabilityStacksToRemove = 1)
	{
		if (!GameModeValueManager.GetCurrentGameModeValue().toolVariables.areToolsIndestructible)
		{
			// The scaled loss is cut to an int by the cast: 1 × 0.5 gives 0 uses removed, and 3 ×
			// 1.5 = 4.5 gives 4.
			int stacksToRemove = (int)((float)durabilityStacksToRemove * GameModeValueManager.GetCurrentGameModeValue().toolVariables.toolDurabilityLossMultiplier);
			return RemoveStacksFromHotSlot(stacksToRemove);
		}
		return false;
	}

	public bool RemoveDurabillityFromEquipment(EquipSlotType equipmentType, int durabilityStacksToRemove = 1)
	{
		if (!GameModeValueManager.GetCurrentGameModeValue().toolVariables.areToolsIndestructible)
		{
			int stacksToRemove = (int)((float)durabilityStacksToRemove * GameModeValueManager.GetCurrentGameModeValue().toolVariables.toolDurabilityLossMultiplier);
			return RemoveStacksFromSlot(GetEquipmentSlotFromEquipmentType(equipmentType), stacksToRemove);
		}
		return false;
	}

	/// <summary>
	/// Returns true when this removal breaks the last item in the slot, meaning uses reach zero or
	/// below and at most one item is left. The break sound plays at the player's position only if a
	/// SoundManager and a Network_Player are registered. Slot.IncrementUses then consumes the item.
	/// </summary>
	private bool RemoveStacksFromSlot(Slot slot, int stacksToRemove = 1)
	{
		bool result = false;
		if (slot != null && !slot.IsEmpty)
		{
			if (slot.itemInstance.Uses - stacksToRemove <= 0 && slot.itemInstance.Amount <= 1)
			{
				result = true;
				if (slot.itemInstance.baseItem.settings_usable.EventRef_Break.IsValid())
				{
					SoundManager value = ComponentManager<SoundManager>.Value;
					Network_Player value2 = ComponentManager<Network_Player>.Value;
					if (value != null && value2 != null)
					{
						RuntimeManager.PlayOneShot(slot.itemInstance.baseItem.settings_usable.EventRef_Break, value2.transform.position);
					}
				}
			}
			slot.IncrementUses(-stacksToRemove);
		}
		return result;
	}

	private bool RemoveStacksFromHotSlot(int stacksToRemove = 1)
	{
		Slot selectedHotbarSlot = GetSelectedHotbarSlot();
		return RemoveStacksFromSlot(selectedHotbarSlot, stacksToRemove);
	}

	public Slot GetSelectedHotbarSlot()
	{
		return GetSlot(hotbar.GetSelectedSlotIndex());
	}

	public ItemInstance GetSelectedHotbarItem()
	{
		return GetSlot(hotbar.GetSelectedSlotIndex()).itemInstance;
	}

	/// <summary>
	/// Each entry stores the slot's position in equipSlots, which SetEquipSlotsFromRGD uses to
	/// match it back. Returns null instead of an empty array when nothing is equipped.
	/// </summary>
	public RGD_Slot[] GetRGDSlotsEquip()
	{
		List<RGD_Slot> list = new List<RGD_Slot>();
		for (int i = 0; i < equipSlots.Count; i++)
		{
			Slot_Equip slot_Equip = equipSlots[i];
			if (!(slot_Equip == null) && !slot_Equip.IsEmpty)
			{
				list.Add(new RGD_Slot(slot_Equip, i));
			}
		}
		if (list.Count > 0)
		{
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// A null array leaves the equipment as it is. Otherwise, each equipment slot whose index is
	/// not in the array is cleared.
	/// </summary>
	public void SetEquipSlotsFromRGD(RGD_Slot[] slots)
	{
		if (slots == null)
		{
			return;
		}
		for (int i = 0; i < equipSlots.Count; i++)
		{
			Slot slot = equipSlots[i];
			if (slot == null)
			{
				continue;
			}
			bool flag = false;
			for (int j = 0; j < slots.Length; j++)
			{
				RGD_Slot rGD_Slot = slots[j];
				if (rGD_Slot != null && rGD_Slot.slotIndex == i)
				{
					flag = true;
					rGD_Slot.RestoreSlot(slot);
					break;
				}
			}
			if (!flag)
			{
				slot.SetItem((ItemInstance)null);
			}
		}
	}

	public void SetItemDescription(Item_Base item)
	{
		if (item != null)
		{
			itemNameText.text = item.settings_Inventory.DisplayName;
			itemDescriptionText.text = item.settings_Inventory.Description;
			itemImage.enabled = true;
			itemImage.sprite = item.settings_Inventory.Sprite;
		}
		else
		{
			itemNameText.text = (itemDescriptionText.text = string.Empty);
			itemImage.enabled = false;
		}
	}

	public void RemoveSelectedHotSlotItem(int amount)
	{
		Slot slot = GetSlot(hotbar.GetSelectedSlotIndex());
		if (slot != null && !slot.IsEmpty)
		{
			slot.RemoveItem(amount);
			if (slot.IsEmpty)
			{
				hotbar.ReselectCurrentSlot();
			}
		}
	}

	/// <summary>
	/// Each CostMultiple can be paid with any of its items, taken in array order, until its amount
	/// is covered. Example: amount 5, the first item has 3 and the second has 4; the code removes 3
	/// of the first, then 2 of the second.
	/// </summary>
	public void RemoveCostMultiple(CostMultiple[] costMultiple)
	{
		for (int i = 0; i < costMultiple.Length; i++)
		{
			CostMultiple costMultiple2 = costMultiple[i];
			int num = costMultiple2.amount;
			for (int j = 0; j < costMultiple2.items.Length; j++)
			{
				int itemCount = GetItemCount(costMultiple2.items[j].UniqueName);
				if (itemCount >= num)
				{
					RemoveItem(costMultiple2.items[j].UniqueName, num);
					num = 0;
				}
				else
				{
					RemoveItem(costMultiple2.items[j].UniqueName, itemCount);
					num -= itemCount;
				}
				if (num <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Drops the whole stack in front of the player's camera, clears the slot, and reselects the
	/// hotbar if that slot was the held one.
	/// </summary>
	public void DropItem(Slot slot)
	{
		if (!(slot == null) && !slot.IsEmpty)
		{
			Helper.DropItem(slot.itemInstance, hotbar.playerNetwork.transform.position, hotbar.playerNetwork.CameraTransform.forward, hotbar.playerNetwork.PersonController.HasRaftAsParent);
			slot.SetItem(null, 0);
			if (hotbar.IsSelectedHotSlot(slot))
			{
				hotbar.ReselectCurrentSlot();
			}
		}
	}

	public void DropItem(Item_Base item, int amount)
	{
		Helper.DropItem(new ItemInstance(item, amount, item.MaxUses, ""), hotbar.playerNetwork.transform.position, hotbar.playerNetwork.CameraTransform.forward, hotbar.playerNetwork.PersonController.HasRaftAsParent);
	}

	public void DropItem(ItemInstance instance)
	{
		Helper.DropItem(instance, hotbar.playerNetwork.transform.position, hotbar.playerNetwork.CameraTransform.forward, hotbar.playerNetwork.PersonController.HasRaftAsParent);
	}

	public void DropCurrentItem()
	{
		Slot selectedHotbarSlot = GetSelectedHotbarSlot();
		if (!selectedHotbarSlot.IsEmpty)
		{
			DropItem(selectedHotbarSlot);
		}
	}

	/// <summary>
	/// Returns the first non-full stack of the same stackable item in the range if there is one,
	/// and otherwise the first empty slot. Example: slot 1 is empty and slot 3 holds a partial
	/// stack of the item, so slot 3 is returned. Indices outside allSlots are skipped.
	/// </summary>
	private Slot FindSuitableSlot(int startSlotIndex, int endSlotIndex, Item_Base stackableItem = null)
	{
		bool flag = stackableItem != null && stackableItem.settings_Inventory.Stackable;
		Slot result = null;
		for (int i = startSlotIndex; i < endSlotIndex; i++)
		{
			if (i < 0 || i >= allSlots.Count)
			{
				continue;
			}
			Slot slot = allSlots[i];
			if (slot.IsEmpty && result == null)
			{
				result = slot;
			}
			if (flag && !slot.StackIsFull() && !slot.IsEmpty && slot.itemInstance.UniqueIndex == stackableItem.UniqueIndex)
			{
				return slot;
			}
		}
		return result;
	}
}
