using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour
{
	public static Slot hoverSlot;

	public static Transform Parent { get; private set; }

	public List<Slot> allSlots = new List<Slot>();

	[HideInInspector]
	public Inventory secondInventory;

	private Slot fromSlot;

	private int dragAmount;

	protected virtual void Awake()
	{
		if (Parent == null)
		{
			Parent = transform.parent;
		}
		InitializeSlots();
	}

	protected virtual void Start()
	{
	}

	protected virtual void Update()
	{
		if (fromSlot != null && !Input.GetMouseButton(0) && !Input.GetMouseButton(1))
		{
			ResetMoveSlots();
		}
	}

	protected virtual void InitializeSlots()
	{
		foreach (Slot slot in GetComponentsInChildren<Slot>(true))
		{
			if (!allSlots.Contains(slot))
			{
				allSlots.Add(slot);
			}
		}
		foreach (Slot slot in allSlots)
		{
			slot.InitializeEventListeners(this);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		ResetMoveSlots();
		gameObject.SetActive(false);
	}

	public Slot GetSlot(int index)
	{
		if (index < 0 || index >= allSlots.Count)
		{
			return null;
		}
		return allSlots[index];
	}

	public float GetNormalizedFullAmount()
	{
		int filled = allSlots.FindAll(slot => !slot.IsEmpty).Count;
		return allSlots.Count == 0 ? 0f : (float)filled / allSlots.Count;
	}

	public int GetItemCount(Item_Base item)
	{
		return GetItemCount(item.UniqueName);
	}

	public int GetItemCount(string uniqueItemName)
	{
		int count = 0;
		foreach (Slot slot in allSlots)
		{
			if (!slot.IsEmpty && slot.itemInstance.UniqueName == uniqueItemName)
			{
				count += slot.itemInstance.Amount;
			}
		}
		return count;
	}

	public virtual void AddItem(string uniqueItemName, int amount)
	{
		Item_Base item = ItemManager.GetItemByName(uniqueItemName);
		if (item != null)
		{
			AddItemToSlots(new ItemInstance(item, amount, item.MaxUses, ""), true);
		}
	}

	public virtual void AddItem(string uniqueItemName, Slot slot, int amount)
	{
		Item_Base item = ItemManager.GetItemByName(uniqueItemName);
		if (item == null)
		{
			return;
		}
		if (slot.IsEmpty)
		{
			slot.SetItem(item, amount);
		}
		else if (slot.itemInstance.UniqueIndex == item.UniqueIndex && item.settings_Inventory.Stackable && slot.itemInstance.Amount + amount <= item.settings_Inventory.StackSize)
		{
			slot.AddItem(item, amount);
		}
		else
		{
			AddItemToSlots(new ItemInstance(item, amount, item.MaxUses, ""), true);
		}
	}

	public virtual void AddItem(ItemInstance itemInstance, bool dropIfFull = true)
	{
		AddItemToSlots(itemInstance, dropIfFull);
	}

	private void AddItemToSlots(ItemInstance itemInstance, bool dropIfFull)
	{
		ItemInstance remaining = itemInstance.Clone();
		ItemInstance_Inventory settings = remaining.settings_Inventory;
		if (settings.Stackable)
		{
			foreach (Slot slot in allSlots)
			{
				if (remaining.Amount <= 0)
				{
					return;
				}
				if (slot.active && !slot.IsEmpty && slot.itemInstance.UniqueIndex == remaining.UniqueIndex && slot.itemInstance.Amount < settings.StackSize)
				{
					int added = Math.Min(settings.StackSize - slot.itemInstance.Amount, remaining.Amount);
					slot.AddItem(remaining.baseItem, added);
					remaining.Amount -= added;
				}
			}
		}
		foreach (Slot slot in allSlots)
		{
			if (remaining.Amount <= 0)
			{
				return;
			}
			if (slot.active && slot.IsEmpty)
			{
				ItemInstance placed = remaining.Clone();
				placed.Amount = settings.Stackable ? Math.Min(settings.StackSize, remaining.Amount) : 1;
				slot.SetItem(placed);
				remaining.Amount -= placed.Amount;
			}
		}
		if (remaining.Amount > 0 && dropIfFull && this is PlayerInventory)
		{
			(this as PlayerInventory).DropItem(remaining);
		}
	}

	public void RemoveItem(string uniqueItemName, int amount)
	{
		for (int i = allSlots.Count - 1; i >= 0 && amount > 0; i--)
		{
			Slot slot = allSlots[i];
			if (!slot.IsEmpty && slot.itemInstance.UniqueName == uniqueItemName)
			{
				int removed = Math.Min(slot.itemInstance.Amount, amount);
				slot.RemoveItem(removed);
				amount -= removed;
			}
		}
	}

	public void RemoveItemUses(string uniqueItemName, int usesToRemove, bool addItemAfterUseToInventory = true)
	{
		for (int i = allSlots.Count - 1; i >= 0 && usesToRemove > 0; i--)
		{
			Slot slot = allSlots[i];
			while (usesToRemove > 0 && !slot.IsEmpty && slot.itemInstance.UniqueName == uniqueItemName)
			{
				int removed = Math.Min(slot.itemInstance.Uses, usesToRemove);
				slot.IncrementUses(-removed, addItemAfterUseToInventory);
				usesToRemove -= removed;
			}
		}
	}

	public virtual void Clear()
	{
		foreach (Slot slot in allSlots)
		{
			slot.Reset();
		}
	}

	public void HoverEnter(Slot slot, PointerEventData eventData)
	{
		hoverSlot = slot;
		PlayerInventory playerInventory = ComponentManager<PlayerInventory>.Value;
		if (playerInventory != null)
		{
			playerInventory.SetItemDescription(slot.GetItemBase());
		}
	}

	public void HoverExit(Slot slot, PointerEventData eventData)
	{
		if (hoverSlot == slot)
		{
			hoverSlot = null;
		}
	}

	public void MoveItem(Slot slot, PointerEventData eventData)
	{
		if (fromSlot == null)
		{
			if (!slot.IsEmpty)
			{
				fromSlot = slot;
				dragAmount = eventData.button == PointerEventData.InputButton.Right ? Mathf.CeilToInt(slot.itemInstance.Amount / 2f) : slot.itemInstance.Amount;
			}
			return;
		}

		Slot toSlot = hoverSlot;
		if (toSlot == null || toSlot == fromSlot || fromSlot.IsEmpty || toSlot.locked || !toSlot.active || !CanPlaceInSlot(fromSlot.itemInstance, toSlot))
		{
			return;
		}

		if (toSlot.IsEmpty)
		{
			MoveSlotToEmpty(fromSlot, toSlot, toSlot.slotType == SlotType.Equipment ? 1 : dragAmount);
		}
		else if (toSlot.itemInstance.UniqueIndex == fromSlot.itemInstance.UniqueIndex && fromSlot.itemInstance.settings_Inventory.Stackable)
		{
			StackSlots(fromSlot, toSlot, dragAmount);
		}
		else if (dragAmount == fromSlot.itemInstance.Amount && CanPlaceInSlot(toSlot.itemInstance, fromSlot))
		{
			SwitchSlots(fromSlot, toSlot);
		}
		ResetMoveSlots();
	}

	public virtual void ShiftMoveItem(Slot slot, PointerEventData eventData)
	{
		if (slot.IsEmpty || secondInventory == null)
		{
			return;
		}
		Inventory target = ContainsSlot(slot) ? secondInventory : this;
		ItemInstance instance = slot.itemInstance.Clone();
		int countBefore = target.GetItemCount(instance.UniqueName);
		target.AddItem(instance, false);
		int moved = target.GetItemCount(instance.UniqueName) - countBefore;
		if (moved > 0)
		{
			slot.RemoveItem(moved);
		}
	}

	public void ResetMoveSlots()
	{
		fromSlot = null;
		dragAmount = 0;
	}

	protected virtual void MoveSlotToEmpty(Slot fromSlot, Slot toSlot, int amount)
	{
		ItemInstance moved = fromSlot.itemInstance.Clone();
		moved.Amount = amount;
		if (amount >= fromSlot.itemInstance.Amount)
		{
			fromSlot.SetItem(null);
		}
		else
		{
			fromSlot.RemoveItem(amount);
		}
		toSlot.SetItem(moved);
	}

	protected virtual void StackSlots(Slot fromSlot, Slot toSlot, int dragAmount)
	{
		int moved = Math.Min(dragAmount, toSlot.itemInstance.settings_Inventory.StackSize - toSlot.itemInstance.Amount);
		if (moved <= 0)
		{
			return;
		}
		toSlot.AddItem(toSlot.itemInstance.baseItem, moved);
		fromSlot.RemoveItem(moved);
	}

	protected virtual void SwitchSlots(Slot fromSlot, Slot toSlot)
	{
		ItemInstance fromInstance = fromSlot.itemInstance;
		ItemInstance toInstance = toSlot.itemInstance;
		fromSlot.SetItem(toInstance);
		toSlot.SetItem(fromInstance);
	}

	protected virtual bool ContainsSlot(Slot slot)
	{
		return allSlots.Contains(slot);
	}

	private bool CanPlaceInSlot(ItemInstance instance, Slot slot)
	{
		if (slot.slotType != SlotType.Equipment || instance == null)
		{
			return true;
		}
		EquipSlotType equipType = instance.settings_equipment.EquipType;
		return equipType != EquipSlotType.None && (Slot_Equip.GetEquipSlotWithTag(equipType) == null || Slot_Equip.GetEquipSlotWithTag(equipType) == fromSlot);
	}
}
