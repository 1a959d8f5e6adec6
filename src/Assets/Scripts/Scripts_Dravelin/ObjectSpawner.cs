using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ObjectSpawner
{
	public Randomizer spawnables = new Randomizer();

	public float spawnInterval = 1f;

	public int maxSpawnedObjects = 100;

	public float spawnDistance = 80f;

	public float spawnWidth = 60f;

	public float despawnDistance = 150f;

	[NonSerialized]
	public List<PickupItem_Networked> spawnedObjects = new List<PickupItem_Networked>();

	private float spawnTimer;

	public bool UpdateSpawnTimer(float deltaTime)
	{
		spawnedObjects.RemoveAll(o => o == null || !o.gameObject.activeSelf);
		spawnTimer += deltaTime;
		if (spawnTimer < spawnInterval || spawnedObjects.Count >= maxSpawnedObjects)
		{
			return false;
		}
		spawnTimer = 0f;
		return true;
	}

	public Vector3 GetSpawnPosition(Vector3 raftPosition)
	{
		Vector3 forward = Raft.direction.normalized;
		Vector3 side = new Vector3(forward.z, 0f, -forward.x);
		Vector3 position = raftPosition + forward * spawnDistance + side * UnityEngine.Random.Range(-spawnWidth / 2f, spawnWidth / 2f);
		position.y = 0f;
		return position;
	}

	public PickupItem_Networked SpawnObject(uint spawnableIndex, uint objectIndex, Vector3 position)
	{
		PickupItem_Networked prefab = spawnables.GetItemByIndex<PickupItem_Networked>(spawnableIndex);
		if (prefab == null)
		{
			return null;
		}

		PickupItem_Networked spawned = UnityEngine.Object.Instantiate(prefab, position, Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f));
		spawned.spawner = this;
		spawned.uniqueSpawnableIndex = spawnableIndex;
		spawned.ObjectIndex = objectIndex;
		NetworkIDManager.AddNetworkID(spawned, typeof(PickupItem_Networked));
		spawnedObjects.Add(spawned);
		return spawned;
	}

	public void DespawnFarObjects(Vector3 raftPosition)
	{
		for (int i = spawnedObjects.Count - 1; i >= 0; i--)
		{
			PickupItem_Networked spawned = spawnedObjects[i];
			if (spawned != null && spawned.transform.position.DistanceXZ(raftPosition) > despawnDistance)
			{
				spawnedObjects.RemoveAt(i);
				NetworkIDManager.RemoveNetworkID(spawned, typeof(PickupItem_Networked));
				UnityEngine.Object.Destroy(spawned.gameObject);
			}
		}
	}
}
