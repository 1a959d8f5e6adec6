using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_ElectricPurifier : RGD_Block
{
	public RGD_Tank rgdTank;

	public int batteryUses;

	public RGD_Block_ElectricPurifier(Electric_Purifier purifier) : base(RGDType.Block, purifier.GetComponentInParent<Block>())
	{
		this.rgdTank = new RGD_Tank(purifier.tank);
		this.batteryUses = purifier.battery.BatterySlotIsEmpty ? -1 : purifier.battery.BatteryUses;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		Electric_Purifier purifier = block.GetComponentInChildren<Electric_Purifier>();
		this.rgdTank.RestoreTank(purifier.tank);
		if (this.batteryUses >= 0)
		{
			purifier.battery.Insert(null, this.batteryUses);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Tank", this.rgdTank);
		info.AddValue("BatteryUses", this.batteryUses);
	}

	public RGD_Block_ElectricPurifier(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Tank":
				this.rgdTank = (RGD_Tank)entry.Value;
				break;
			case "BatteryUses":
				this.batteryUses = (int)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdTank = null;
		this.batteryUses = -1;
	}
}
