using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_CookingTable_Pot : RGD_CookingPot
{
	public RGD_Fuel rgdFuel;

	public RGD_CookingTable_Pot(CookingTable_Pot cookingPot) : base(cookingPot)
	{
		this.rgdFuel = new RGD_Fuel(cookingPot.Fuel);
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("Fuel", this.rgdFuel);
	}

	public RGD_CookingTable_Pot(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry entry = enumerator.Current;
			switch (entry.Name)
			{
			case "Fuel":
				this.rgdFuel = (RGD_Fuel)entry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		this.rgdFuel = null;
	}
}
