using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Fuel : SerializableBehaviour
{
	public int fuelCount;

	public float burnTimer;

	public bool burning;

	public RGD_Fuel(Fuel fuel)
	{
		this.fuelCount = fuel.GetFuelCount();
		this.burnTimer = fuel.GetTimer();
		this.burning = fuel.IsBurning();
	}

	public void RestoreFuel(Fuel fuel)
	{
		fuel.SetFuelCount(this.fuelCount);
		fuel.ForceSetTimer(this.burnTimer);
		if (this.burning)
		{
			fuel.StartBurning();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("FuelCount", this.fuelCount);
		info.AddValue("BurnTimer", this.burnTimer);
		info.AddValue("Burning", this.burning);
	}

	public RGD_Fuel(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "FuelCount":
				this.fuelCount = (int)entry.Value;
				break;
			case "BurnTimer":
				this.burnTimer = (float)entry.Value;
				break;
			case "Burning":
				this.burning = (bool)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.fuelCount = 0;
		this.burnTimer = 0f;
		this.burning = false;
	}
}
