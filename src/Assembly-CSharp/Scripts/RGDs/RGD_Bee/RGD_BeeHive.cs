/*
 * Saves a bee hive's current honey level index and its object index. On restore it writes the
 * level back into the hive and calls UpdateHoneyLevel with that level. The two properties only
 * wrap the public fields.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_BeeHive : SerializableBehaviour
{
	public int currentHoneyLevelIndex;

	public uint beeHiveObjectIndex;

	public int CurrentHoneyLevelIndex
	{
		get
		{
			return this.currentHoneyLevelIndex;
		}
		set
		{
			this.currentHoneyLevelIndex = value;
		}
	}

	public uint BeeHiveObjectIndex
	{
		get
		{
			return this.beeHiveObjectIndex;
		}
		set
		{
			this.beeHiveObjectIndex = value;
		}
	}

	public RGD_BeeHive(BeeHive beeHive)
	{
		this.CurrentHoneyLevelIndex = beeHive.currentHoneyLevelIndex;
		this.BeeHiveObjectIndex = beeHive.ObjectIndex;
	}

	public void RestoreBeeHive(BeeHive beeHive)
	{
		if ((UnityEngine.Object)beeHive == (UnityEngine.Object)null)
		{
			return;
		}
		// The field is assigned before UpdateHoneyLevel receives the same value, so the two agree.
		// A null hive is ignored.
		beeHive.currentHoneyLevelIndex = this.CurrentHoneyLevelIndex;
		beeHive.UpdateHoneyLevel(this.CurrentHoneyLevelIndex);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		// The level is stored under the name CurrentProduction, and the serialization constructor
		// reads that same name, so both sides must change together.
		info.AddValue("CurrentProduction", this.CurrentHoneyLevelIndex);
		info.AddValue("ObjectIndex", this.BeeHiveObjectIndex);
	}

	public RGD_BeeHive(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "CurrentProduction":
				// These are direct unboxing casts, so the stored entries must be exactly an int
				// and a uint.
				this.CurrentHoneyLevelIndex = (int)current.Value;
				break;
			case "ObjectIndex":
				this.BeeHiveObjectIndex = (uint)current.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.CurrentHoneyLevelIndex = 0;
	}
}
