using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Block_Firework : RGD_Block
{
	public RGD_RotationComponent rgdRotation;

	public RGD_Block_Firework(RGDType type, Block_Firework firework) : base(type, firework)
	{
		this.rgdRotation = (firework.rotationComponent != null) ? new RGD_RotationComponent(firework.rotationComponent) : null;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		Block_Firework firework = block as Block_Firework;
		if (this.rgdRotation != null && firework != null && firework.rotationComponent != null)
		{
			this.rgdRotation.RestoreRotational(firework.rotationComponent);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Rotation", this.rgdRotation);
	}

	public RGD_Block_Firework(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Rotation":
				this.rgdRotation = (RGD_RotationComponent)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdRotation = null;
	}
}
