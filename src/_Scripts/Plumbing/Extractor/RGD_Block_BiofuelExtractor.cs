using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_BiofuelExtractor : RGD_Block
{
	public RGD_BiofuelExtactor rgdExtractor;

	public RGD_Block_BiofuelExtractor(Placeable_BiofuelExtractor extractor) : base(RGDType.Block, extractor.GetComponentInParent<Block>())
	{
		this.rgdExtractor = new RGD_BiofuelExtactor(extractor);
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		this.rgdExtractor.RestoreExtractor(block.GetComponentInChildren<Placeable_BiofuelExtractor>());
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Extractor", this.rgdExtractor);
	}

	public RGD_Block_BiofuelExtractor(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Extractor":
				this.rgdExtractor = (RGD_BiofuelExtactor)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdExtractor = null;
	}
}
