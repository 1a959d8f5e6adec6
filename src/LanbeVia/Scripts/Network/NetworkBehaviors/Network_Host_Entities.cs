using Steamworks;
using UnityEngine;

public class Network_Host_Entities : MonoBehaviour_Network
{
	[SerializeField]
	private uint sceneObjectIndex = uint.MaxValue;

	[SerializeField]
	private AI_NetworkBehaviour[] aiPrefabs;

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

	private Vector3 RaftPosition => ComponentManager<Raft>.Value.transform.position;

	private void Awake()
	{
		ComponentManager<Network_Host_Entities>.Value = this;
		ObjectIndex = sceneObjectIndex;
	}

	private void Start()
	{
		NetworkIDManager.AddNetworkID(this);
	}

	private void Update()
	{
		if (Dravelin_Network.IsHost && FindObjectOfType<AI_NetworkBehavior_Shark>() == null)
		{
			CreateAINetworkBehaviour(AI_NetworkBehaviourType.Shark, GetSharkSpawnPosition());
		}
	}

	protected override void OnDestroy()
	{
		NetworkIDManager.RemoveNetworkID(this);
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
		default:
			return base.Deserialize(msg, remoteID);
		}
	}
}
