using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
	[Serializable]
	public class Pool
	{
		public string name;

		public GameObject prefab;

		public int startAmount;
	}

	private static PoolManager instance;

	[SerializeField]
	private Pool[] pools;

	private readonly Dictionary<string, Queue<GameObject>> inactiveObjects = new Dictionary<string, Queue<GameObject>>();

	private readonly Dictionary<GameObject, string> pooledObjects = new Dictionary<GameObject, string>();

	private void Awake()
	{
		instance = this;
		ComponentManager<PoolManager>.Value = this;
		foreach (Pool pool in pools)
		{
			inactiveObjects[pool.name] = new Queue<GameObject>();
			for (int i = 0; i < pool.startAmount; i++)
			{
				ReturnObject(CreateObject(pool));
			}
		}
	}

	public GameObject GetObject(string poolName)
	{
		Queue<GameObject> inactive = inactiveObjects[poolName];
		GameObject pooledObject = inactive.Count > 0 ? inactive.Dequeue() : CreateObject(Array.Find(pools, pool => pool.name == poolName));
		pooledObject.SetActive(true);
		return pooledObject;
	}

	public static void ReturnObject(GameObject pooledObject)
	{
		if (instance == null || !instance.pooledObjects.TryGetValue(pooledObject, out string poolName))
		{
			Destroy(pooledObject);
			return;
		}
		pooledObject.SetActive(false);
		pooledObject.transform.SetParent(instance.transform);
		instance.inactiveObjects[poolName].Enqueue(pooledObject);
	}

	private GameObject CreateObject(Pool pool)
	{
		GameObject pooledObject = Instantiate(pool.prefab, transform);
		pooledObjects[pooledObject] = pool.name;
		return pooledObject;
	}
}
