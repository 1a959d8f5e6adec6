using System;

[Serializable]
public class ItemInstance_Equipment
{
	public EquipSlotType EquipType;
}
