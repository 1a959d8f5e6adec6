using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_Interactable : RGD_Block
{
	public int currentIndex;

	public RGD_Block_Interactable(RGDType type, Block_Interactable block, int currentIndex) : base(type, block)
	{
		this.currentIndex = currentIndex;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		block.GetComponentInChildren<Placeable_Interactable>().RestoreIndex(this.currentIndex);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("CurrentIndex", this.currentIndex);
	}

	public RGD_Block_Interactable(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "CurrentIndex":
				this.currentIndex = (int)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.currentIndex = 0;
	}
}
