using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Block : RGD
{
	public int blockIndex;

	public SerializableVector3 localPosition;

	public SerializableVector3 localEulerAngles;

	public uint objectIndex;

	public uint behaviourIndex;

	public float health;

	public bool reinforced;

	public uint[] colorIndexes;

	public uint patternIndex1;

	public uint patternIndex2;

	public uint BlockObjectIndex
	{
		get
		{
			return this.objectIndex;
		}
	}

	public Vector3 LocalBlockPosition
	{
		get
		{
			return this.localPosition.Value;
		}
	}

	public RGD_Block(RGDType type, Block block) : base(type, RGDSortingOrder.Base)
	{
		this.blockIndex = block.buildableItem.UniqueIndex;
		this.localPosition = new SerializableVector3(block.transform.localPosition);
		this.localEulerAngles = new SerializableVector3(block.transform.localEulerAngles);
		this.objectIndex = block.ObjectIndex;
		MonoBehaviour_Network behaviour = block.GetComponentInChildren<MonoBehaviour_Network>(true);
		this.behaviourIndex = (behaviour != null) ? behaviour.BehaviourIndex : 0u;
		this.health = block.Health;
		this.reinforced = block.Reinforced;
		this.colorIndexes = new uint[] { ColorIndex(block.currentColorA), ColorIndex(block.currentColorB), ColorIndex(block.currentPatternColorA), ColorIndex(block.currentPatternColorB) };
		this.patternIndex1 = block.currentPatternIndex1;
		this.patternIndex2 = block.currentPatternIndex2;
	}

	public RGD_Block(Item_Base item, Vector3 localPosition, Vector3 localEulerAngles) : base(RGDType.Block, RGDSortingOrder.Base)
	{
		this.blockIndex = item.UniqueIndex;
		this.localPosition = new SerializableVector3(localPosition);
		this.localEulerAngles = new SerializableVector3(localEulerAngles);
		this.health = -1f;
	}

	private static uint ColorIndex(SO_ColorValue color)
	{
		return (color != null) ? color.uniqueColorIndex : 0u;
	}

	public virtual void RestoreBlock(Block block)
	{
		if (this.health >= 0f)
		{
			block.SetHealth(this.health);
		}
		block.Reinforced = this.reinforced;
		if (this.colorIndexes != null && System.Array.Exists(this.colorIndexes, index => index != 0u))
		{
			block.SetInstanceColorAndPattern(ColorPicker.GetColorFromUniqueIndex(this.colorIndexes[0]), ColorPicker.GetColorFromUniqueIndex(this.colorIndexes[2]), 1, this.patternIndex1);
			block.SetInstanceColorAndPattern(ColorPicker.GetColorFromUniqueIndex(this.colorIndexes[1]), ColorPicker.GetColorFromUniqueIndex(this.colorIndexes[3]), 2, this.patternIndex2);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("BlockIndex", this.blockIndex);
		info.AddValue("LocalPosition", this.localPosition);
		info.AddValue("LocalEulerAngles", this.localEulerAngles);
		info.AddValue("ObjectIndex", this.objectIndex);
		info.AddValue("BehaviourIndex", this.behaviourIndex);
		info.AddValue("Health", this.health);
		info.AddValue("Reinforced", this.reinforced);
		info.AddValue("ColorIndexes", this.colorIndexes);
		info.AddValue("PatternIndex1", this.patternIndex1);
		info.AddValue("PatternIndex2", this.patternIndex2);
	}

	public RGD_Block(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "BlockIndex":
				this.blockIndex = (int)entry.Value;
				break;
			case "LocalPosition":
				this.localPosition = (SerializableVector3)entry.Value;
				break;
			case "LocalEulerAngles":
				this.localEulerAngles = (SerializableVector3)entry.Value;
				break;
			case "ObjectIndex":
				this.objectIndex = (uint)entry.Value;
				break;
			case "BehaviourIndex":
				this.behaviourIndex = (uint)entry.Value;
				break;
			case "Health":
				this.health = (float)entry.Value;
				break;
			case "Reinforced":
				this.reinforced = (bool)entry.Value;
				break;
			case "ColorIndexes":
				this.colorIndexes = (uint[])entry.Value;
				break;
			case "PatternIndex1":
				this.patternIndex1 = (uint)entry.Value;
				break;
			case "PatternIndex2":
				this.patternIndex2 = (uint)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.blockIndex = -1;
		this.localPosition = new SerializableVector3();
		this.localEulerAngles = new SerializableVector3();
		this.objectIndex = 0u;
		this.behaviourIndex = 0u;
		this.health = -1f;
		this.reinforced = false;
		this.colorIndexes = null;
		this.patternIndex1 = 0u;
		this.patternIndex2 = 0u;
	}
}
