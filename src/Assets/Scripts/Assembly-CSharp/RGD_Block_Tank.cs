using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_Tank : RGD_Block
{
	public RGD_Tank rgdTank;

	public RGD_Block_Tank(Placeable_Tank placeable) : base(RGDType.Block, placeable.GetComponentInParent<Block>())
	{
		this.rgdTank = new RGD_Tank(placeable.tank);
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		this.rgdTank.RestoreTank(block.GetComponentInChildren<Placeable_Tank>().tank);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Tank", this.rgdTank);
	}

	public RGD_Block_Tank(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Name == "Tank")
			{
				this.rgdTank = (RGD_Tank)enumerator.Current.Value;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdTank = null;
	}
}
