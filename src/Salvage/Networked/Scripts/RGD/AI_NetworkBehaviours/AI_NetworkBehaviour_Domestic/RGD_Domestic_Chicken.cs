/*
 * Adds the chicken's egg timer to the saved domestic data, with -1 meaning no timer value was
 * stored.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Domestic_Chicken : RGD_Domestic
{
	public RGD_Domestic_Chicken(AI_NetworkBehaviour_Chicken chickenBehaviour) : base(chickenBehaviour)
	{
		this.eggTimer = chickenBehaviour.EggTimer;
	}

	/// <summary>
	/// Restores only the egg timer. The shared domestic fields come from the base
	/// RestoreDomesticBehaviour, which takes the base behaviour type and is not called from this
	/// overload.
	/// </summary>
	public void RestoreDomesticBehaviour(AI_NetworkBehaviour_Chicken chickenBehaviour)
	{
		if (this.eggTimer != -1f)
		{
			chickenBehaviour.EggTimer = this.eggTimer;
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("EggTimer", this.eggTimer);
	}

	public RGD_Domestic_Chicken(SerializationInfo info, StreamingContext sc) : base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			string name = serializationEntry.Name;
			if (name != null)
			{
				if (name == "EggTimer")
				{
					this.eggTimer = Helper.ObjToValue<float>(serializationEntry.Value);
				}
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		// -1 is the marker RestoreDomesticBehaviour checks before overwriting the chicken's timer.
		this.eggTimer = -1f;
	}

	public float eggTimer;
}
