/*
 * Holds a biome zone's world position, identifier and radius for saving. The values are copied
 * from a live BiomeZone and written or read back by name through the serialization methods. The
 * record only carries data; nothing here applies it back to a zone.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_BiomeZone : SerializableBehaviour
{
	public SerializableVector3 worldPosition;

	public BiomeZone.BiomeZoneIdentifier biomeZoneID;

	public float radius;

	public RGD_BiomeZone(BiomeZone biomeZone)
	{
		this.worldPosition = new SerializableVector3(biomeZone.position);
		this.biomeZoneID = biomeZone.zoneID;
		this.radius = biomeZone.radius;
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext sc)
	{
		base.GetObjectData(info, sc);
		info.AddValue("WorldPosition", this.worldPosition);
		info.AddValue("BiomeZoneID", this.biomeZoneID);
		info.AddValue("Radius", this.radius);
	}

	public RGD_BiomeZone(SerializationInfo info, StreamingContext sc)
		: base(info, sc)
	{
		SerializationInfoEnumerator enumerator = info.GetEnumerator();
		while (enumerator.MoveNext())
		{
			SerializationEntry current = enumerator.Current;
			switch (current.Name)
			{
			case "WorldPosition":
				this.worldPosition = Helper.ObjToValue<SerializableVector3>(current.Value);
				break;
			case "BiomeZoneID":
				this.biomeZoneID = Helper.ObjToValue<BiomeZone.BiomeZoneIdentifier>(current.Value);
				break;
			case "Radius":
				this.radius = Helper.ObjToValue<float>(current.Value);
				break;
			}
		}
	}

	[OnDeserializing]
	protected override void SetDefaults(StreamingContext sc)
	{
		base.SetDefaults(sc);
		// The defaults describe no zone at all: a null position, BIOME_ID_NONE and a zero radius.
		// Code reading the record should allow for a null position.
		this.worldPosition = null;
		this.biomeZoneID = BiomeZone.BiomeZoneIdentifier.BIOME_ID_NONE;
		this.radius = 0f;
	}
}
