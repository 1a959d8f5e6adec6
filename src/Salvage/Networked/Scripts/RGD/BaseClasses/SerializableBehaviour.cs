/*
 * Common ISerializable base with empty hooks. Subclasses chain GetObjectData, the serialization
 * constructor and SetDefaults through it.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class SerializableBehaviour : ISerializable
{
	public SerializableBehaviour()
	{
	}

	public virtual void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
	}

	public SerializableBehaviour(SerializationInfo info, StreamingContext sc)
	{
	}

	[OnDeserializing]
	protected virtual void SetDefaults(StreamingContext sc)
	{
	}
}
