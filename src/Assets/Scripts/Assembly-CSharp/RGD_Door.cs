using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Door : RGD_Block
{
	public bool open;

	public RGD_Door(RGDType type, Block block, bool open) : base(type, block)
	{
		this.open = open;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		if (this.open)
		{
			block.GetComponentInChildren<Door>().Open();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Open", this.open);
	}

	public RGD_Door(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Open":
				this.open = (bool)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.open = false;
	}
}
