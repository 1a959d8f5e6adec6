using Steamworks;
using UnityEngine;

public class ObjectSpawnerManager : MonoBehaviour_Network
{
	public ObjectSpawner itemSpawner = new ObjectSpawner();

	public ObjectSpawner plankSpawner = new ObjectSpawner();

	private Dravelin_Network network;

	private Raft raft;

	private ObjectSpawner[] Spawners => new ObjectSpawner[] { itemSpawner, plankSpawner };

	private void Awake()
	{
		ComponentManager<ObjectSpawnerManager>.Value = this;
	}

	private void Start()
	{
		network = ComponentManager<Dravelin_Network>.Value;
		if (Dravelin_Network.IsHost)
		{
			ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
			NetworkUpdateManager.SetIndexForBehaviour(this);
			NetworkUpdateManager.AddBehaviour(this);
		}
	}

	private void Update()
	{
		if (raft == null)
		{
			raft = ComponentManager<Raft>.Value;
			return;
		}

		ObjectSpawner[] spawners = Spawners;
		for (int i = 0; i < spawners.Length; i++)
		{
			spawners[i].DespawnFarObjects(raft.transform.position);

			if (Dravelin_Network.IsHost && spawners[i].UpdateSpawnTimer(Time.deltaTime))
			{
				PickupItem_Networked prefab = spawners[i].spawnables.GetRandomItem<PickupItem_Networked>();
				if (prefab != null)
				{
					PickupItem_Networked spawned = spawners[i].SpawnObject(spawners[i].spawnables.lastRandomizedIndex, SaveAndLoad.GetUniqueObjectIndex(), spawners[i].GetSpawnPosition(raft.transform.position));
					network.RPC(new Message_ObjectSpawner_Spawn(Messages.ObjectSpawner_Spawn, this, i, spawned), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}
			}
		}
	}

	public override void Serialize_Create()
	{
		AddMessage(new Message_NetworkBehaviour(Messages.ObjectSpawner_Create, this));

		ObjectSpawner[] spawners = Spawners;
		for (int i = 0; i < spawners.Length; i++)
		{
			foreach (PickupItem_Networked spawned in spawners[i].spawnedObjects)
			{
				if (spawned != null)
				{
					AddMessage(new Message_ObjectSpawner_Spawn(Messages.ObjectSpawner_Spawn, this, i, spawned));
				}
			}
		}
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		if (msg.Type == Messages.ObjectSpawner_Spawn && msg is Message_ObjectSpawner_Spawn spawnMsg)
		{
			if (!Dravelin_Network.IsHost)
			{
				Spawners[spawnMsg.spawnerIndex].SpawnObject(spawnMsg.spawnableIndex, spawnMsg.spawnedObjectIndex, spawnMsg.position.Value);
			}
			return false;
		}

		return base.Deserialize(msg, remoteID);
	}
}
