using System;
using UnityEngine;

[Serializable]
public class BiomeZone
{
	public enum BiomeZoneIdentifier
	{
		BIOME_ID_NONE
	}

	public BiomeZoneIdentifier zoneID;

	public Vector3 position;

	public float radius;
}
