/*
 * Wraps an RGD_TreasurePoint_Networked snapshot in a save record, and both restore methods
 * delegate to it. CreateAndRestoreTreasurePoint passes a TreasurePointManager, while
 * RestoreTreasurePoint applies the data to an existing TreasurePoint, and both methods are
 * virtual. The snapshot is written and read as a single entry under the key RGDNetData.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_TreasurePoint : RGD
{
	public RGD_TreasurePoint_Networked rgdNetData;

	public RGD_TreasurePoint(RGDType type, RGDSortingOrder sortingOrder, TreasurePoint treasurePoint) : base(type, sortingOrder)
	{
		// A null treasure point leaves rgdNetData null.
		if (treasurePoint != null)
		{
			this.rgdNetData = new RGD_TreasurePoint_Networked(treasurePoint);
		}
	}

	public virtual TreasurePoint CreateAndRestoreTreasurePoint(TreasurePointManager treasurePointManager)
	{
		return this.rgdNetData.RestoreTreasurePoint(treasurePointManager);
	}

	public virtual TreasurePoint RestoreTreasurePoint(TreasurePoint tp)
	{
		return this.rgdNetData.RestoreTreasurePoint(tp);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("RGDNetData", this.rgdNetData);
	}

	public RGD_TreasurePoint(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name == "RGDNetData")
			{
				this.rgdNetData = Helper.ObjToValue<RGD_TreasurePoint_Networked>(entry.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdNetData = null;
	}
}
