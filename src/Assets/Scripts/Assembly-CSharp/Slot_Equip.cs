/*
 * Equipment slot that tells PlayerEquipment what to equip or unequip whenever its item changes, by
 * comparing a clone of the old item with the new one. A static list holds every equipment slot
 * that has woken, and is cleared when the scene unloads. GetEquipSlotWithTag searches this list
 * for a slot holding an item of a given equip type.
 */
using System.Collections.Generic;
using UnityEngine;

public class Slot_Equip : Slot, SceneEventInterface
{
	/// <summary>
	/// Filled in Awake; the SceneWillUnload event clears it so the next scene's slots are not mixed
	/// with destroyed ones.
	/// </summary>
	private static List<Slot_Equip> allEquipSlots = new List<Slot_Equip>();

	private PlayerEquipment playerEquipment;

	protected override void Awake()
	{
		base.Awake();
		allEquipSlots.Add(this);
	}

	protected override void Start()
	{
		base.Start();
		if (playerEquipment == null)
		{
			playerEquipment = ComponentManager<PlayerEquipment>.Value;
		}
	}

	void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
	{
		if (sceneEvent == SceneEvent.SceneWillUnload)
		{
			allEquipSlots.Clear();
		}
	}

	public override void SetItem(ItemInstance newInstance)
	{
		if (playerEquipment == null)
		{
			playerEquipment = ComponentManager<PlayerEquipment>.Value;
		}
		// The old item is cloned before base.SetItem replaces it, so UnEquip gets the previous
		// item. Empty to filled calls Equip; filled to empty calls UnEquip; a replacement unequips
		// first and then equips; empty to empty does nothing.
		ItemInstance itemInstance = ((!ValidInstance(this.itemInstance)) ? null : this.itemInstance.Clone());
		base.SetItem(newInstance);
		if (playerEquipment == null)
		{
			Debug.LogError("Can't equip item because playerEquipment script could not be found");
		}
		else if (this.itemInstance == null && itemInstance != null)
		{
			playerEquipment.UnEquip(itemInstance);
		}
		else if (this.itemInstance != null && itemInstance == null)
		{
			playerEquipment.Equip(this.itemInstance, this);
		}
		else if (itemInstance != null && this.itemInstance != null)
		{
			playerEquipment.UnEquip(itemInstance);
			playerEquipment.Equip(this.itemInstance, this);
		}
	}

	public override void SetItem(Item_Base newItem, int amount)
	{
		if (playerEquipment == null)
		{
			playerEquipment = ComponentManager<PlayerEquipment>.Value;
		}
		ItemInstance itemInstance = ((!ValidInstance(this.itemInstance)) ? null : this.itemInstance.Clone());
		base.SetItem(newItem, amount);
		if (playerEquipment == null)
		{
			Debug.LogError("Can't equip item because playerEquipment script could not be found");
		}
		else if (this.itemInstance == null && itemInstance != null)
		{
			playerEquipment.UnEquip(itemInstance);
		}
		else if (this.itemInstance != null && itemInstance == null)
		{
			playerEquipment.Equip(this.itemInstance, this);
		}
		else if (itemInstance != null && this.itemInstance != null)
		{
			playerEquipment.UnEquip(itemInstance);
			playerEquipment.Equip(this.itemInstance, this);
		}
	}

	/// <summary>
	/// Returns the first registered slot holding an item of the given type; None always gives null.
	/// </summary>
	public static Slot_Equip GetEquipSlotWithTag(EquipSlotType tag)
	{
		if (tag == EquipSlotType.None)
		{
			return null;
		}
		for (int i = 0; i < allEquipSlots.Count; i++)
		{
			Slot_Equip slot_Equip = allEquipSlots[i];
			if (!(slot_Equip == null) && !slot_Equip.IsEmpty && slot_Equip.itemInstance.settings_equipment.EquipType != EquipSlotType.None && slot_Equip.itemInstance.settings_equipment.EquipType == tag)
			{
				return slot_Equip;
			}
		}
		return null;
	}
}
