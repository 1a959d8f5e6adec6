using System;

[Serializable]
public class Message_Storage : Message_NetworkBehaviour
{
    public uint storageObjectIndex;

    public RGD_Slot[] slots;

    public Message_Storage(Messages type, MonoBehaviour_Network behaviour, Storage_Small storage) : base(type, behaviour)
    {
        this.storageObjectIndex = storage.ObjectIndex;
        if (type == Messages.StorageManager_Close)
        {
            Inventory inventory = storage.GetInventoryReference();
            this.slots = new RGD_Slot[inventory.allSlots.Count];
            for (int i = 0; i < this.slots.Length; i++)
            {
                this.slots[i] = new RGD_Slot(inventory.allSlots[i], i);
            }
        }
    }
}
