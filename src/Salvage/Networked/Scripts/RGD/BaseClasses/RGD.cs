/*
 * Root of the save-data records. Each record's RGDType and RGDSortingOrder are held as the single
 * bytes t and s and exposed through enum properties.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD : SerializableBehaviour
{
	public RGDType Type
	{
		get
		{
			return (RGDType)this.t;
		}
		set
		{
			this.t = (byte)value;
		}
	}

	public RGDSortingOrder SortingOrder
	{
		get
		{
			return (RGDSortingOrder)this.s;
		}
		set
		{
			this.s = (byte)value;
		}
	}

	public RGD(RGDType type, RGDSortingOrder sortingOrder)
	{
		this.Type = type;
		this.SortingOrder = sortingOrder;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		info.AddValue("RGDTypeByte", this.t);
		info.AddValue("SortingOrderByte", this.s);
	}

	public RGD(SerializationInfo info, StreamingContext context) : base(info, context)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			switch (serializationEntry.Name)
			{
			// Both the enum-valued keys and the byte keys are accepted, so data carrying either
			// form loads. GetObjectData writes only the byte keys.
			case "RGDType":
				this.t = (byte)((RGDType)serializationEntry.Value);
				break;
			case "SortingOrder":
				this.s = (byte)((RGDSortingOrder)serializationEntry.Value);
				break;
			case "RGDTypeByte":
				this.t = Helper.ObjToValue<byte>(serializationEntry.Value);
				break;
			case "SortingOrderByte":
				this.s = Helper.ObjToValue<byte>(serializationEntry.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		// Type None and order Base remain when neither form of key is present.
		this.Type = RGDType.None;
		this.SortingOrder = RGDSortingOrder.Base;
	}

	public byte t;

	public byte s;
}
