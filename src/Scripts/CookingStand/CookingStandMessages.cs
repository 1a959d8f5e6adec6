/*
 * Serializable payloads for cooking stand network messages. They carry stands and slots as
 * indexes, ObjectIndex for a stand and position in cookingSlots for a slot, so each receiver
 * resolves them against its own objects. The Create message instead snapshots every registered
 * stand in save format.
 */
using System.Collections.Generic;

[System.Serializable]
public class Message_CookingStand_Create : Message_NetworkBehaviour
{
    public List<RGD_CookingStand> rgdCookingStands = new List<RGD_CookingStand>();   
    public Message_CookingStand_Create(Messages type, MonoBehaviour_Network behaviour) : base(type, behaviour)
    {
        for (int i = 0; i < CookingStandManager.allCookingStands.Count; i++)
        {
            CookingStand stand = CookingStandManager.allCookingStands[i];
            if (stand != null)
            {
                RGD_CookingStand standRGD = new RGD_CookingStand(RGDType.Block_CookingStand, stand);
                this.rgdCookingStands.Add(standRGD);
            }
        }
    }
}

[System.Serializable]
public class Message_CookingStand : Message_NetworkBehaviour
{
    /// <summary>
    /// Used by the receiver to look up its own copy of the stand in
    /// CookingStandManager.allCookingStands.
    /// </summary>
    public uint cookingstandObjectIndex;
    public Message_CookingStand(Messages type, MonoBehaviour_Network behaviour, CookingStand stand) : base(type, behaviour)
    {
        this.cookingstandObjectIndex = stand.ObjectIndex;
    }
}

[System.Serializable]
public class Message_CookingStand_Insert : Message_CookingStand
{
    public int itemToInsertIndex;
    /// <summary>
    /// In the same order as the slot array, so element 0 is the main slot; a slot not on the stand
    /// is stored as -1.
    /// </summary>
    public int[] emptySlotIndexes;
    public Message_CookingStand_Insert(Messages type, MonoBehaviour_Network behaviour, Item_Base itemToInsert,
        CookingStand stand, CookingSlot[] emptySlots) : base(type, behaviour, stand)
    {
        this.itemToInsertIndex = itemToInsert.UniqueIndex;
        this.emptySlotIndexes = new int[emptySlots.Length];
        for (int i = 0; i < emptySlots.Length; i++)
        {
            this.emptySlotIndexes[i] = stand.GetIndexOfCookingSlot(emptySlots[i]);
        }
    }
}

[System.Serializable]
public class Message_CookingStand_SlotComplete : Message_CookingStand
{
    /// <summary>
    /// Index of the completed main slot in the stand's cookingSlots.
    /// </summary>
    public int cookingSlotIndex;
    public Message_CookingStand_SlotComplete(Messages type, MonoBehaviour_Network behaviour, CookingStand stand, int cookingSlotIndex) : base(type, behaviour, stand)
    {
        this.cookingSlotIndex = cookingSlotIndex;
    }
}

[System.Serializable]
public class Message_CookingStand_Collect : Message_CookingStand
{
    /// <summary>
    /// -1 when the slot is not on the stand, which the receiver's range check rejects.
    /// </summary>
    public int slotToCollectIndex;
    public Message_CookingStand_Collect(Messages type,
        MonoBehaviour_Network behaviour, CookingStand stand, 
        CookingSlot slotToCollect) : base(type,behaviour, stand)
    {
        this.slotToCollectIndex = stand.GetIndexOfCookingSlot(slotToCollect);        
    }
}

[System.Serializable]
public class Message_CookingStand_IncrementFuel : Message_CookingStand
{
    /// <summary>
    /// +1 when a player adds fuel, -1 when the host reports that fuel was used.
    /// </summary>
    public int incrementAmount;
    public Message_CookingStand_IncrementFuel(Messages type,
        MonoBehaviour_Network behaviour, CookingStand stand,
        int incrementAmount) : base(type, behaviour, stand)
    {
        this.incrementAmount = incrementAmount;        
    }
}
