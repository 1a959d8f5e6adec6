/*
 * Saves a sprinkler's battery use count, water tank amount and object index, and reapplies the
 * battery and water on load. Both values use -1 to mean nothing to restore: an empty battery slot
 * or an empty tank is stored as -1, and RestoreSprinkler skips each such value.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Sprinkler : SerializableBehaviour
{
	public int batteryUses;

	public float waterTankAmount;

	public uint sprinklerObjectIndex;

	public RGD_Sprinkler(Sprinkler sprinkler)
	{
		// A tank at 0 is saved as -1, so on load SetTankAmount is not called and the tank keeps
		// its current amount.
		this.waterTankAmount = ((sprinkler.waterTank.CurrentTankAmount > 0f) ? sprinkler.waterTank.CurrentTankAmount : -1f);
		this.batteryUses = (sprinkler.battery.BatterySlotIsEmpty ? -1 : sprinkler.battery.BatteryUses);
		this.sprinklerObjectIndex = sprinkler.ObjectIndex;
	}

	public void RestoreSprinkler(Sprinkler sprinkler)
	{
		if (sprinkler == null)
		{
			return;
		}
		if (this.batteryUses >= 0)
		{
			// A battery is inserted with the saved use count. A count of 0 still inserts, since
			// only negative values are skipped.
			sprinkler.battery.Insert(null, this.batteryUses);
		}
		if (this.waterTankAmount > 0f)
		{
			sprinkler.waterTank.SetTankAmount(this.waterTankAmount);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("BatteryUses", this.batteryUses);
		info.AddValue("WaterTankAmount", this.waterTankAmount);
		info.AddValue("SprinklerObjectIndex", this.sprinklerObjectIndex);
	}

	public RGD_Sprinkler(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name != null)
			{
				if (!(name == "BatteryUses"))
				{
					if (!(name == "WaterTankAmount"))
					{
						if (name == "SprinklerObjectIndex")
						{
							this.sprinklerObjectIndex = Helper.ObjToValue<uint>(entry.Value);
						}
					}
					else
					{
						this.waterTankAmount = Helper.ObjToValue<float>(entry.Value);
					}
				}
				else
				{
					this.batteryUses = Helper.ObjToValue<int>(entry.Value);
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.batteryUses = -1;
		this.waterTankAmount = -1f;
		this.sprinklerObjectIndex = 0U;
	}
}
