/*
 * Saves which eggs of a bird's nest block are active, as one flag per egg in array order, and
 * restores the flags onto the nest's eggs by position.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Birdsnest : RGD_Block
{
	public bool[] activeEggs;

	public RGD_Birdsnest(RGDType type, Block block, BirdsNest birdsNest)
		: base(type, block)
	{
		this.activeEggs = new bool[birdsNest.eggs.Length];
		for (int i = 0; i < this.activeEggs.Length; i++)
		{
			this.activeEggs[i] = birdsNest.eggs[i].activeInHierarchy;
		}
	}

	public void RestoreBirdsNest(BirdsNest birdsNest)
	{
		// A null array leaves every egg untouched. Eggs beyond the saved flags keep their current
		// state, and extra flags are ignored. For example, 3 saved flags on a 4-egg nest set eggs
		// 0 to 2 only.
		if (this.activeEggs != null)
		{
			for (int i = 0; i < birdsNest.eggs.Length; i++)
			{
				if (i < this.activeEggs.Length)
				{
					birdsNest.eggs[i].SetActive(this.activeEggs[i]);
				}
			}
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Eggs", this.activeEggs);
	}

	public RGD_Birdsnest(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			string name = current.Name;
			if (name == "Eggs")
			{
				this.activeEggs = (bool[])current.Value;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.activeEggs = null;
	}
}
