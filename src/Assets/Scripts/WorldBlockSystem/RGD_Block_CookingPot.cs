using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_CookingPot : RGD_Block
{
	public RGD_CookingPot rgdCookingPot;

	public RGD_Block_CookingPot(Block block, RGD_CookingPot rgdCookingPot) : base(RGDType.Block, block)
	{
		this.rgdCookingPot = rgdCookingPot;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		block.GetComponentInChildren<CookingTable>().RestoreCookingPot(this.rgdCookingPot);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("CookingPot", this.rgdCookingPot);
	}

	public RGD_Block_CookingPot(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "CookingPot":
				this.rgdCookingPot = (RGD_CookingPot)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdCookingPot = null;
	}
}
