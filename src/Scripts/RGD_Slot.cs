using System;

[Serializable]
public class RGD_Slot
{
    public int slotIndex;
    public RGD_ItemInstance rgdItemInstance;

    public RGD_Slot(Slot slot, int slotIndex = 0)
    {
        this.slotIndex = slotIndex;
        if (slot != null && !slot.IsEmpty)
        {
            this.rgdItemInstance = new RGD_ItemInstance(slot.itemInstance);
        }
    }

    public void RestoreSlot(Slot slot)
    {
        slot.SetItem(this.rgdItemInstance == null ? null : this.rgdItemInstance.GetRealInstance());
    }
}
