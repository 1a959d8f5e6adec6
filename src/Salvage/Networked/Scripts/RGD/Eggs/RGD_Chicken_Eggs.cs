/*
 * Records the eggs on the raft as one save entry, with one RGD_Egg per non-null pickup holding its
 * local position and object index.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Chicken_Eggs : RGD
{
	public RGD_Chicken_Eggs(PickupItem_Networked[] eggs) : base(RGDType.ID_ChickenEggs, RGDSortingOrder.Pickups)
	{
		List<RGD_Egg> list = new List<RGD_Egg>();
		for (int i = 0; i < eggs.Length; i++)
		{
			// Null slots in the input array are skipped.
			if (!(eggs[i] == null))
			{
				list.Add(new RGD_Egg(eggs[i].transform.localPosition, eggs[i].ObjectIndex));
			}
		}
		// rgdEggs is assigned only when ContainsItems accepts the list. Otherwise it stays null,
		// which is also the value SetDefaults gives.
		if (list.ContainsItems<RGD_Egg>())
		{
			this.rgdEggs = list.ToArray();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		// The RGD_Egg array is stored under the key EggPositions, which is the key the
		// serialization constructor reads back.
		info.AddValue("EggPositions", this.rgdEggs);
	}

	public RGD_Chicken_Eggs(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			string name = serializationEntry.Name;
			if (name != null)
			{
				if (name == "EggPositions")
				{
					this.rgdEggs = (RGD_Egg[])serializationEntry.Value;
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdEggs = null;
	}

	public RGD_Egg[] rgdEggs;
}
