using System;

[Serializable]
public class Message_HarvestPlant : Message_NetworkBehaviour
{
    public uint cropplotObjectIndex;

    public int slotIndex;

    public bool pickupItems;

    public Message_HarvestPlant(Messages type, MonoBehaviour_Network behaviour, Plant plant, bool pickupItems = true) : base(type, behaviour)
    {
        this.cropplotObjectIndex = plant.slot.cropplot.ObjectIndex;
        this.slotIndex = plant.slot.cropplot.plantationSlots.IndexOf(plant.slot);
        this.pickupItems = pickupItems;
    }
}
