using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_BatteryCharger : RGD_Block
{
    public RGD_BatteryCharger rgdBatteryCharger;

    public RGD_Block_BatteryCharger(RGDType type, Block block, BatteryCharger batteryCharger) : base(type, block)
    {
        this.rgdBatteryCharger = new RGD_BatteryCharger(batteryCharger);
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        this.rgdBatteryCharger.RestoreBatteryCharger(block.GetComponentInChildren<BatteryCharger>());
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("BatteryCharger", this.rgdBatteryCharger);
    }

    public RGD_Block_BatteryCharger(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
            case "BatteryCharger":
                this.rgdBatteryCharger = (RGD_BatteryCharger)entry.Value;
                break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.rgdBatteryCharger = null;
    }
}
