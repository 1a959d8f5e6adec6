using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Cropplot : RGD_Block
{
    public uint cropplotObjectIndex;

    public int[] plantItemIndexes;

    public float[] growTimers;

    public RGD_Cropplot(Block block, Cropplot cropplot) : base(RGDType.Block, block)
    {
        this.cropplotObjectIndex = cropplot.ObjectIndex;
        int count = cropplot.plantationSlots.Count;
        this.plantItemIndexes = new int[count];
        this.growTimers = new float[count];
        for (int i = 0; i < count; i++)
        {
            PlantationSlot slot = cropplot.plantationSlots[i];
            this.plantItemIndexes[i] = slot.busy ? slot.plant.item.UniqueIndex : -1;
            this.growTimers[i] = slot.busy ? slot.plant.GrowTimer : 0f;
        }
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        RestoreCropplot(block.GetComponent<Cropplot>());
    }

    public void RestoreCropplot(Cropplot cropplot)
    {
        PlantManager plantManager = ComponentManager<Network_Player>.Value.PlantManager;
        for (int i = 0; i < this.plantItemIndexes.Length && i < cropplot.plantationSlots.Count; i++)
        {
            PlantationSlot slot = cropplot.plantationSlots[i];
            if (this.plantItemIndexes[i] >= 0 && !slot.busy)
            {
                plantManager.PlantSeed(slot, ItemManager.GetItemByIndex(this.plantItemIndexes[i]));
                slot.plant.GrowTimer = this.growTimers[i];
            }
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("CropplotObjectIndex", this.cropplotObjectIndex);
        info.AddValue("PlantItemIndexes", this.plantItemIndexes);
        info.AddValue("GrowTimers", this.growTimers);
    }

    public RGD_Cropplot(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
            case "CropplotObjectIndex":
                this.cropplotObjectIndex = (uint)entry.Value;
                break;
            case "PlantItemIndexes":
                this.plantItemIndexes = (int[])entry.Value;
                break;
            case "GrowTimers":
                this.growTimers = (float[])entry.Value;
                break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.cropplotObjectIndex = 0u;
        this.plantItemIndexes = null;
        this.growTimers = null;
    }
}
