using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Brick : RGD_Block
{
	public float timer;

	public RGD_Brick(RGDType type, Brick_Wet brick) : base(type, brick)
	{
		this.timer = brick.Timer;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		Brick_Wet brick = block as Brick_Wet;
		brick.Timer = this.timer;
		if (brick.Complete)
		{
			brick.OnFinishedDrying();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Timer", this.timer);
	}

	public RGD_Brick(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Timer":
				this.timer = (float)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.timer = 0f;
	}
}
