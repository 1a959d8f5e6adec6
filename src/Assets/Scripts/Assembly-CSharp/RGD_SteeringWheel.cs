/*
 * Stores a steering wheel block's target Z Euler angle and, after the base block restore, writes
 * it back to targetLocalEulerZ, the same field it was read from, under the saved key
 * CurrentRotation.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_SteeringWheel : RGD_Block
{
	public float currentRotation;

	public RGD_SteeringWheel(RGDType type, SteeringWheel steeringWheel) : base(type, steeringWheel.GetComponent<Block>())
	{
		this.currentRotation = steeringWheel.targetLocalEulerZ;
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		block.GetComponent<SteeringWheel>().targetLocalEulerZ = this.currentRotation;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("CurrentRotation", this.currentRotation);
	}

	public RGD_SteeringWheel(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		// Only the CurrentRotation entry is read; it is converted with Helper.ObjToValue and other
		// entries are ignored.
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name == "CurrentRotation")
			{
				this.currentRotation = Helper.ObjToValue<float>(entry.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.currentRotation = 0f;
	}
}
