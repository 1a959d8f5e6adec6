using System;
using System.Collections.Generic;

[Serializable]
public class RGD_PlayerInventory
{
    public RGD_Slot[] slots;
    public RGD_Slot[] equipSlots;

    public RGD_PlayerInventory(PlayerInventory inventory)
    {
        List<RGD_Slot> rgdSlots = new List<RGD_Slot>();
        for (int i = 0; i < inventory.allSlots.Count; i++)
        {
            if (!inventory.allSlots[i].IsEmpty)
            {
                rgdSlots.Add(new RGD_Slot(inventory.allSlots[i], i));
            }
        }
        this.slots = rgdSlots.ToArray();
        this.equipSlots = inventory.GetRGDSlotsEquip();
    }

    public void RestoreInventory(PlayerInventory inventory)
    {
        inventory.Clear();
        foreach (RGD_Slot rgdSlot in this.slots)
        {
            Slot slot = inventory.GetSlot(rgdSlot.slotIndex);
            if (slot != null)
            {
                rgdSlot.RestoreSlot(slot);
            }
        }
        inventory.SetEquipSlotsFromRGD(this.equipSlots);
        inventory.hotbar.ReselectCurrentSlot();
    }
}
