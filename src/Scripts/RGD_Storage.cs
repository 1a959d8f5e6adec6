using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Storage : RGD_Block
{
    public uint storageObjectIndex;

    public RGD_Slot[] slots;

    public bool isOpen;

    public RGD_Storage(RGDType type, Storage_Small storage, uint storageObjectIndex, Inventory inventory, bool isOpen) : base(type, storage)
    {
        this.storageObjectIndex = storageObjectIndex;
        this.slots = new RGD_Slot[inventory.allSlots.Count];
        for (int i = 0; i < this.slots.Length; i++)
        {
            this.slots[i] = new RGD_Slot(inventory.allSlots[i], i);
        }
        this.isOpen = isOpen;
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        RestoreInventory((block as Storage_Small).GetInventoryReference());
    }

    public void RestoreInventory(Inventory inventory)
    {
        for (int i = 0; i < this.slots.Length && i < inventory.allSlots.Count; i++)
        {
            this.slots[i].RestoreSlot(inventory.allSlots[i]);
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("StorageObjectIndex", this.storageObjectIndex);
        info.AddValue("Slots", this.slots);
        info.AddValue("IsOpen", this.isOpen);
    }

    public RGD_Storage(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
            case "StorageObjectIndex":
                this.storageObjectIndex = (uint)entry.Value;
                break;
            case "Slots":
                this.slots = (RGD_Slot[])entry.Value;
                break;
            case "IsOpen":
                this.isOpen = (bool)entry.Value;
                break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.storageObjectIndex = 0u;
        this.slots = null;
        this.isOpen = false;
    }
}
