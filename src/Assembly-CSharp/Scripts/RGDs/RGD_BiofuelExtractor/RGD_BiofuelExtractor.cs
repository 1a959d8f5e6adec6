/*
 * Extends the extractor save record with the biofuel extractor's honey tank, which is kept as its
 * own tank record under the name HoneyTank. Restore first checks that the target really is a
 * biofuel extractor. If not, it logs and returns; otherwise it restores the base extractor and
 * then the honey tank.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_BiofuelExtactor : RGD_Extractor
{
	private RGD_Tank honeyTank;

	public RGD_BiofuelExtactor(Placeable_BiofuelExtractor bioFuelCreator)
		: base((Placeable_Extractor)bioFuelCreator)
	{
		this.honeyTank = new RGD_Tank(bioFuelCreator.honeyTank);
	}

	public override void RestoreExtractor(Placeable_Extractor bioFuelCreator)
	{
		Placeable_BiofuelExtractor placeable_BiofuelExtractor = bioFuelCreator as Placeable_BiofuelExtractor;
		// A null target and one of another type both fail here. In either case the base extractor
		// part is left unrestored as well.
		if ((UnityEngine.Object)placeable_BiofuelExtractor == (UnityEngine.Object)null)
		{
			UnityEngine.Debug.Log("Attempted to load in bioFuelCreator, but it was null");
			return;
		}
		base.RestoreExtractor(placeable_BiofuelExtractor);
		// Relies on honeyTank having been captured or deserialized; SetDefaults leaves it null.
		this.honeyTank.RestoreTank(placeable_BiofuelExtractor.honeyTank);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("HoneyTank", this.honeyTank);
	}

	public RGD_BiofuelExtactor(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			string name = current.Name;
			if (name == "HoneyTank")
			{
				this.honeyTank = Helper.ObjToValue<RGD_Tank>(current.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.honeyTank = null;
	}
}
