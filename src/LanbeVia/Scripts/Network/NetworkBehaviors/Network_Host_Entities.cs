using Steamworks;
using UnityEngine;

public class Network_Host_Entities : MonoBehaviour_Network
{
	[SerializeField]
	private uint sceneObjectIndex = uint.MaxValue;

	[SerializeField]
	private AI_NetworkBehaviour[] aiPrefabs;

	[SerializeField]
	private Seagull seagullPrefab;

	[SerializeField]
	private int maxSeagulls = 3;

	[SerializeField]
	private Interval_Float seagullSpawnInterval = new Interval_Float(120f, 60f);

	[SerializeField]
	private float seagullSpawnDistance = 60f;

	[SerializeField]
	private float seagullSpawnHeight = 25f;

	[SerializeField]
	private float sharkSpawnDistance = 40f;

	[SerializeField]
	private float sharkSpawnDepth = -2f;

	[SerializeField]
	private float birdpackSpawnDistance = 150f;

	[SerializeField]
	private float birdpackSpawnHeight = 30f;

	[SerializeField]
	private float chunkPointClearRadius = 20f;

	[HideInInspector]
	public int SeagullCount;

	private float seagullSpawnTimer;

	private Vector3 RaftPosition => ComponentManager<Raft>.Value.transform.position;

	private void Awake()
	{
		ComponentManager<Network_Host_Entities>.Value = this;
		ObjectIndex = sceneObjectIndex;
		seagullSpawnTimer = seagullSpawnInterval.GetRandomValue();
	}

	private void Start()
	{
		NetworkIDManager.AddNetworkID(this);
	}

	protected override void OnDestroy()
	{
		NetworkIDManager.RemoveNetworkID(this);
	}

	private void Update()
	{
		if (!Dravelin_Network.IsHost || seagullPrefab == null || SeagullCount >= maxSeagulls)
		{
			return;
		}
		seagullSpawnTimer -= Time.deltaTime;
		if (seagullSpawnTimer <= 0f)
		{
			seagullSpawnTimer = seagullSpawnInterval.GetRandomValue();
			Vector3 direction = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward;
			Seagull seagull = CreateSeagull(RaftPosition + direction * seagullSpawnDistance + Vector3.up * seagullSpawnHeight, SaveAndLoad.GetUniqueObjectIndex(), SaveAndLoad.GetUniqueObjectIndex());
			Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
			network.RPC(new Message_Seagull_Create(Messages.Seagull_Create, network.NetworkIDManager, ObjectIndex, seagull), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	public AI_NetworkBehaviour CreateAINetworkBehaviour(AI_NetworkBehaviourType type, Vector3 position, LandmarkEntitySpawner spawner = null)
	{
		AI_NetworkBehaviour behaviour = CreateAINetworkBehaviour(type, position, -1f, SaveAndLoad.GetUniqueObjectIndex(), SaveAndLoad.GetUniqueObjectIndex(), spawner);
		if (behaviour != null && Dravelin_Network.IsHost)
		{
			Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
			network.RPC(new Message_CreateAINetworkBehaviour(Messages.CreateAINetworkBehaviour, network.NetworkIDManager, ObjectIndex, position, behaviour), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		return behaviour;
	}

	public AI_NetworkBehaviour CreateAINetworkBehaviour(AI_NetworkBehaviourType type, Vector3 position, float scaleSize, uint objectIndex, uint entityObjectIndex, LandmarkEntitySpawner spawner)
	{
		AI_NetworkBehaviour prefab = System.Array.Find(aiPrefabs, p => p.behaviourType == type);
		if (prefab == null)
		{
			Debug.LogError("Network_Host_Entities: no prefab for " + type);
			return null;
		}
		AI_NetworkBehaviour behaviour = Instantiate(prefab, position, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
		behaviour.connectedSpawner = spawner;
		behaviour.SetNetworkIndexes(objectIndex, entityObjectIndex);
		NetworkIDManager.AddNetworkID(behaviour, typeof(AI_NetworkBehaviour));
		NetworkIDManager.AddNetworkID(behaviour.networkEntity);
		behaviour.Initialize(position, scaleSize > 0f ? scaleSize : behaviour.localScaleInterval.GetRandomValue());
		return behaviour;
	}

	public Vector3 GetSharkSpawnPosition()
	{
		Vector3 position = RaftPosition + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * sharkSpawnDistance;
		position.y = sharkSpawnDepth;
		return position;
	}

	public bool GetSpawnPositionDontCollideWithChunkPoint(ref Vector3 position, float distance, int attempts)
	{
		for (int i = 0; i < attempts; i++)
		{
			Vector3 point = RaftPosition + Quaternion.Euler(0f, Random.Range(0f, 360f), 0f) * Vector3.forward * distance;
			point.y = position.y;
			if (Physics.OverlapSphere(point, chunkPointClearRadius, LayerMasks.MASK_GroundMask_NonRaft).Length == 0)
			{
				position = point;
				return true;
			}
		}
		return false;
	}

	public bool GetBirdpackSpawnPosition(ref Vector3 position)
	{
		Vector3 point = position;
		point.y = RaftPosition.y + birdpackSpawnHeight;
		if (!GetSpawnPositionDontCollideWithChunkPoint(ref point, birdpackSpawnDistance, 10))
		{
			return false;
		}
		position = point;
		return true;
	}

	private Seagull CreateSeagull(Vector3 position, uint objectIndex, uint entityObjectIndex)
	{
		Seagull seagull = Instantiate(seagullPrefab, position, Quaternion.identity);
		seagull.ObjectIndex = objectIndex;
		seagull.entityComponent.ObjectIndex = entityObjectIndex;
		NetworkIDManager.AddNetworkID(seagull);
		NetworkIDManager.AddNetworkID(seagull.entityComponent);
		return seagull;
	}

	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		switch (msg.Type)
		{
		case Messages.CreateAINetworkBehaviour:
		{
			Message_CreateAINetworkBehaviour msgCreate = msg as Message_CreateAINetworkBehaviour;
			RGD_AI_NetworkBehaviour rgd = msgCreate.rgdBehaviour;
			rgd.RestoreAINetworkBehaviour(CreateAINetworkBehaviour(rgd.networkBehaviourType, msgCreate.position.Value, rgd.scaleSize, rgd.aiObjectIndex, rgd.aiEntityObjectIndex, null));
			return false;
		}
		case Messages.Seagull_Create:
		{
			Message_Seagull_Create msgSeagull = msg as Message_Seagull_Create;
			CreateSeagull(msgSeagull.Position, msgSeagull.seagullObjectIndex, msgSeagull.seagullEntityObjectIndex).BehaviourIndex = msgSeagull.seagullBehaviourIndex;
			return false;
		}
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
