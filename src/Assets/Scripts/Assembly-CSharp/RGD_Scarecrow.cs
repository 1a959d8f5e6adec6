/*
 * Saves a scarecrow block's health. After the base block restore, parts are torn off the live
 * scarecrow until its health is no higher than the saved value.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Scarecrow : RGD_Block
{
	public int scarecrowHealth;

	public RGD_Scarecrow(RGDType type, Block block, Scarecrow scarecrow) : base(type, block)
	{
		this.scarecrowHealth = scarecrow.Health;
	}

	public void RestoreScarecrow(Scarecrow scarecrow)
	{
		// -1 is the value SetDefaults sets and is skipped here. Example: a saved value of 1 with a
		// current Health of 3 gives two DestroyPartInstantly calls. A saved value above the
		// current health changes nothing, because parts are only ever removed.
		if (this.scarecrowHealth != -1)
		{
			while (scarecrow.Health > this.scarecrowHealth)
			{
				scarecrow.DestroyPartInstantly();
			}
		}
	}

	public override void RestoreBlock(Block block)
	{
		base.RestoreBlock(block);
		RestoreScarecrow(block.GetComponent<Scarecrow>());
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("ScarecrowHealth", this.scarecrowHealth);
	}

	public RGD_Scarecrow(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name == "ScarecrowHealth")
			{
				this.scarecrowHealth = (int)entry.Value;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.scarecrowHealth = -1;
	}
}
