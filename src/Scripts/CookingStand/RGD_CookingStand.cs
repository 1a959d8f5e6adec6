using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_CookingStand : RGD_Block
{
    public uint cookingStandObjectIndex;

    public RGD_Fuel rgdFuel;

    public int[] slotItemIndexes;

    public float[] slotTimers;

    public int[][] slotConnections;

    public RGD_CookingStand(RGDType type, CookingStand stand) : base(type, stand)
    {
        this.cookingStandObjectIndex = stand.ObjectIndex;
        this.rgdFuel = new RGD_Fuel(stand.fuel);
        int count = stand.cookingSlots.Length;
        this.slotItemIndexes = new int[count];
        this.slotTimers = new float[count];
        this.slotConnections = new int[count][];
        for (int i = 0; i < count; i++)
        {
            CookingSlot slot = stand.cookingSlots[i];
            bool mainSlot = slot.IsBusy && slot.activeCookingSlots != null;
            this.slotItemIndexes[i] = mainSlot ? slot.CurrentItem.UniqueIndex : -1;
            this.slotTimers[i] = slot.CookTimer;
            if (mainSlot)
            {
                this.slotConnections[i] = new int[slot.activeCookingSlots.Length];
                for (int j = 0; j < slot.activeCookingSlots.Length; j++)
                {
                    this.slotConnections[i][j] = stand.GetIndexOfCookingSlot(slot.activeCookingSlots[j]);
                }
            }
        }
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        RestoreStand(block as CookingStand);
    }

    public void RestoreStand(CookingStand stand)
    {
        if (stand == null)
        {
            return;
        }
        this.rgdFuel.RestoreFuel(stand.fuel);
        for (int i = 0; i < this.slotItemIndexes.Length && i < stand.cookingSlots.Length; i++)
        {
            if (this.slotItemIndexes[i] < 0 || this.slotConnections[i] == null)
            {
                continue;
            }
            CookingSlot[] slots = new CookingSlot[this.slotConnections[i].Length];
            for (int j = 0; j < slots.Length; j++)
            {
                slots[j] = stand.cookingSlots[this.slotConnections[i][j]];
            }
            stand.cookingSlots[i].StartCooking(ItemManager.GetItemByIndex(this.slotItemIndexes[i]), slots);
            stand.cookingSlots[i].ForceSetTimer(this.slotTimers[i]);
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("CookingStandObjectIndex", this.cookingStandObjectIndex);
        info.AddValue("Fuel", this.rgdFuel);
        info.AddValue("SlotItemIndexes", this.slotItemIndexes);
        info.AddValue("SlotTimers", this.slotTimers);
        info.AddValue("SlotConnections", this.slotConnections);
    }

    public RGD_CookingStand(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
            case "CookingStandObjectIndex":
                this.cookingStandObjectIndex = (uint)entry.Value;
                break;
            case "Fuel":
                this.rgdFuel = (RGD_Fuel)entry.Value;
                break;
            case "SlotItemIndexes":
                this.slotItemIndexes = (int[])entry.Value;
                break;
            case "SlotTimers":
                this.slotTimers = (float[])entry.Value;
                break;
            case "SlotConnections":
                this.slotConnections = (int[][])entry.Value;
                break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.cookingStandObjectIndex = 0u;
        this.rgdFuel = null;
        this.slotItemIndexes = null;
        this.slotTimers = null;
        this.slotConnections = null;
    }
}
