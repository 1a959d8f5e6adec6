using System.Collections.Generic;

public class Cropplot : MonoBehaviour_ID_Network
{
    public List<PlantationSlot> plantationSlots = new List<PlantationSlot>();

    public bool peckable = true;

    public bool ContainsCrops
    {
        get { return plantationSlots.Exists(slot => slot.busy); }
    }

    public void OnBlockPlaced()
    {
        foreach (PlantationSlot slot in plantationSlots)
        {
            slot.cropplot = this;
        }
        PlantManager.allCropplots.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        PlantManager.allCropplots.Remove(this);
    }

    public List<PlantationSlot> GetSlots()
    {
        return plantationSlots;
    }

    public void Water()
    {
        foreach (PlantationSlot slot in plantationSlots)
        {
            if (slot.busy)
            {
                slot.plant.Water();
            }
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Cropplot(GetComponent<Block>(), this);
    }
}
