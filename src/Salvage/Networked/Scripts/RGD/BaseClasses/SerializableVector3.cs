/*
 * Holds three floats so a Unity Vector3 can be written through ISerializable under the keys X, Y
 * and Z, with implicit conversions in both directions.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class SerializableVector3 : ISerializable
{
	public Vector3 Value
	{
		get
		{
			// Each NaN component reads as 0, so (NaN, 2, 3) yields (0, 2, 3). The implicit
			// conversion to Vector3 does not replace NaN.
			return new Vector3((!float.IsNaN(this.x)) ? this.x : 0f, (!float.IsNaN(this.y)) ? this.y : 0f, (!float.IsNaN(this.z)) ? this.z : 0f);
		}
	}

	public SerializableVector3()
	{
		this.x = (this.y = (this.z = 0f));
	}

	public SerializableVector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public SerializableVector3(Vector3 vector)
	{
		this.x = vector.x;
		this.y = vector.y;
		this.z = vector.z;
	}

	public static implicit operator Vector3(SerializableVector3 rValue)
	{
		return new Vector3(rValue.x, rValue.y, rValue.z);
	}

	public static implicit operator SerializableVector3(Vector3 rValue)
	{
		return new SerializableVector3(rValue.x, rValue.y, rValue.z);
	}

	public virtual void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		info.AddValue("X", this.x);
		info.AddValue("Y", this.y);
		info.AddValue("Z", this.z);
	}

	public SerializableVector3(SerializationInfo info, StreamingContext context)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry serializationEntry = enumerator.Current;
			switch (serializationEntry.Name)
			{
			case "X":
				// These are direct unboxing casts, so each stored value has to be a float.
				this.x = (float)serializationEntry.Value;
				break;
			case "Y":
				this.y = (float)serializationEntry.Value;
				break;
			case "Z":
				this.z = (float)serializationEntry.Value;
				break;
			}
		}
	}

	[OnDeserializing]
	protected virtual void SetDefaults(StreamingContext sc)
	{
		this.x = 0f;
		this.y = 0f;
		this.z = 0f;
	}

	private float x;

	private float y;

	private float z;
}
