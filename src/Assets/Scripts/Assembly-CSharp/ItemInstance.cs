using System;

[Serializable]
public class ItemInstance
{
	public Item_Base baseItem;

	public int Amount;

	public int Uses;

	public string exclusiveString;

	public bool Valid => baseItem != null && Amount > 0;

	public int UniqueIndex => baseItem.UniqueIndex;

	public string UniqueName => baseItem.UniqueName;

	public int BaseItemMaxUses => baseItem.MaxUses;

	public bool HasMaxUses => Uses >= BaseItemMaxUses;

	public float NormalizedUses => (float)Uses / BaseItemMaxUses;

	public ItemInstance_Inventory settings_Inventory => baseItem.settings_Inventory;

	public ItemInstance_Consumeable settings_consumeable => baseItem.settings_consumeable;

	public ItemInstance_Cookable settings_cookable => baseItem.settings_cookable;

	public ItemInstance_Equipment settings_equipment => baseItem.settings_equipment;

	public ItemInstance(Item_Base baseItem)
		: this(baseItem, 1, baseItem.MaxUses, "")
	{
	}

	public ItemInstance(Item_Base baseItem, int amount, int uses, string exclusiveString)
	{
		this.baseItem = baseItem;
		Amount = amount;
		Uses = uses;
		this.exclusiveString = exclusiveString;
	}

	public void SetUsesToMax()
	{
		Uses = BaseItemMaxUses;
	}

	public ItemInstance Clone()
	{
		return new ItemInstance(baseItem, Amount, Uses, exclusiveString);
	}
}
