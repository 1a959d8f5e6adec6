/*
 * Saves a battery charger: the uses left on its left and right batteries, its fuel tank amount and
 * its object index. A value of -1 marks an empty battery slot or a tank that holds nothing.
 * RestoreBatteryCharger ignores a null charger. It inserts a battery only into slots whose saved
 * count is zero or more, and sets the tank only when the saved amount is positive. objectIndex is
 * saved and loaded but not used in this file.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_BatteryCharger : SerializableBehaviour
{
	public int batteryUsesL;

	public int batteryUsesR;

	public float tankAmount;

	public uint objectIndex;

	public RGD_BatteryCharger(BatteryCharger batteryCharger)
	{
		// For example, a tank holding 0 is saved as -1, and restore then leaves the tank
		// untouched.
		this.tankAmount = ((!(batteryCharger.fuelTank.CurrentTankAmount > 0f)) ? (-1f) : batteryCharger.fuelTank.CurrentTankAmount);
		this.batteryUsesL = ((!batteryCharger.batteryL.BatterySlotIsEmpty) ? batteryCharger.batteryL.BatteryUses : (-1));
		this.batteryUsesR = ((!batteryCharger.batteryR.BatterySlotIsEmpty) ? batteryCharger.batteryR.BatteryUses : (-1));
		this.objectIndex = batteryCharger.ObjectIndex;
	}

	public void RestoreBatteryCharger(BatteryCharger batteryCharger)
	{
		if ((UnityEngine.Object)batteryCharger == (UnityEngine.Object)null)
		{
			return;
		}
		if (this.batteryUsesL >= 0)
		{
			// A saved 0 still inserts a battery, one with no uses left; only -1 means an empty
			// slot.
			batteryCharger.batteryL.Insert(null, this.batteryUsesL);
		}
		if (this.batteryUsesR >= 0)
		{
			batteryCharger.batteryR.Insert(null, this.batteryUsesR);
		}
		if (this.tankAmount > 0f)
		{
			batteryCharger.fuelTank.SetTankAmount(this.tankAmount);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("BatteryUsesL", this.batteryUsesL);
		info.AddValue("BatteryUsesR", this.batteryUsesR);
		info.AddValue("TankAmount", this.tankAmount);
		info.AddValue("ObjectIndex", this.objectIndex);
	}

	public RGD_BatteryCharger(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "BatteryUsesL":
				this.batteryUsesL = Helper.ObjToValue<int>(current.Value);
				break;
			case "BatteryUsesR":
				this.batteryUsesR = Helper.ObjToValue<int>(current.Value);
				break;
			case "TankAmount":
				this.tankAmount = Helper.ObjToValue<float>(current.Value);
				break;
			case "ObjectIndex":
				this.objectIndex = Helper.ObjToValue<uint>(current.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.batteryUsesL = (this.batteryUsesR = -1);
		this.tankAmount = -1f;
		this.objectIndex = 0u;
	}
}
