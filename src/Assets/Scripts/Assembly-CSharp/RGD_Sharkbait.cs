/*
 * Adds no fields to the block record. Its only extra step comes after the base block restore: a
 * restored block that is a SharkBait gets OnHitWater called. Any other block is skipped, because
 * the as-cast yields null.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Sharkbait : RGD_Block
{
	public RGD_Sharkbait(RGDType type, SharkBait sharkbait) : base(type, sharkbait)
	{
	}

	public void RestoreSharbait(SharkBait sharkbait)
	{
		if (sharkbait == null)
		{
			return;
		}
		sharkbait.OnHitWater();
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		RestoreSharbait(block as SharkBait);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
	}

	public RGD_Sharkbait(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
	}
}
