using System;
using UnityEngine;

[Serializable]
public class Message_ObjectSpawner_Spawn : Message_NetworkBehaviour
{
	public int spawnerIndex;

	public uint spawnableIndex;

	public uint spawnedObjectIndex;

	public SerializableVector3 position;

	public Message_ObjectSpawner_Spawn(Messages type, MonoBehaviour_Network behaviour, int spawnerIndex, PickupItem_Networked spawned) : base(type, behaviour)
	{
		this.spawnerIndex = spawnerIndex;
		spawnableIndex = spawned.uniqueSpawnableIndex;
		spawnedObjectIndex = spawned.ObjectIndex;
		position = new SerializableVector3(spawned.transform.position);
	}
}
