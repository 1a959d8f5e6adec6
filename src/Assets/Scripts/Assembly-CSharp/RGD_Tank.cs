/*
 * Saves a tank's current amount and sets it back with SetTankAmount on load. A null tank is only
 * logged, so a missing component does not stop the load.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Tank : SerializableBehaviour
{
	public float tankValue;

	public RGD_Tank(Tank tank)
	{
		this.tankValue = tank.CurrentTankAmount;
	}

	public void RestoreTank(Tank tank)
	{
		if (tank == null)
		{
			Debug.Log("Attempted to load in tank, but it was null");
			return;
		}
		// Unlike RGD_Sprinkler, this applies any saved value, including 0 and negatives.
		tank.SetTankAmount(this.tankValue);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("TankValue", this.tankValue);
	}

	public RGD_Tank(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			string name = entry.Name;
			if (name == "TankValue")
			{
				this.tankValue = Helper.ObjToValue<float>(entry.Value);
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.tankValue = 0f;
	}
}
