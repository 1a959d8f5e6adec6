using System;

[Serializable]
public class RGD_ItemInstance
{
    public int uniqueItemIndex;
    public int amount;
    public int uses;
    public string exclusiveString;

    public RGD_ItemInstance(ItemInstance itemInstance)
    {
        this.uniqueItemIndex = itemInstance.UniqueIndex;
        this.amount = itemInstance.Amount;
        this.uses = itemInstance.Uses;
        this.exclusiveString = itemInstance.exclusiveString;
    }

    public ItemInstance GetRealInstance()
    {
        Item_Base item = ItemManager.GetItemByIndex(this.uniqueItemIndex);
        if (item == null)
        {
            return null;
        }
        return new ItemInstance(item, this.amount, this.uses, this.exclusiveString);
    }
}
