/*
 * Extends the block save record with a sail's open flag and local rotation. RestoreBlock first
 * restores the shared block data, then reapplies both values to the Sail component on the same
 * GameObject.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Sail : RGD_Block
{
	public bool isOpen;

	public float rotation;

	public RGD_Sail(RGDType type, Sail sail) : base(type, sail.GetComponent<Block>())
	{
		this.isOpen = sail.open;
		this.rotation = sail.LocalRotation;
	}

	public void RestoreSail(Sail sail)
	{
		// Only opening is replayed: a sail saved as closed keeps whatever open state it already
		// has.
		if (this.isOpen)
		{
			sail.Open();
		}
		sail.SetRotation(this.rotation);
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		RestoreSail(block.GetComponent<Sail>());
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Open", this.isOpen);
		info.AddValue("Rotation", this.rotation);
	}

	public RGD_Sail(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		// Entries are matched by name and unrecognised names are skipped, so a missing key leaves
		// its field as it was before the loop.
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name != null)
			{
				if (!(name == "Open"))
				{
					if (name == "Rotation")
					{
						this.rotation = (float)entry.Value;
					}
				}
				else
				{
					this.isOpen = (bool)entry.Value;
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.isOpen = false;
		this.rotation = 0f;
	}
}
