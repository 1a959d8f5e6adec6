using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class ChunkManager : MonoBehaviour_ID_Network
{
    public const int ChunkSize = 300;
    public const uint ManagerObjectIndex = uint.MaxValue - 1;

    [SerializeField] private List<ChunkSpawnRule> spawnRules = new List<ChunkSpawnRule>();
    [SerializeField] private float spawnDistance = 300f;
    [SerializeField] private float removeDistance = 600f;
    [SerializeField] private float minGenerationDistanceToRaft = 150f;
    [SerializeField] private int chunkGenerationRadius = 2;
    [SerializeField] private float updateInterval = 1f;

    private List<ChunkPoint> chunkPoints = new List<ChunkPoint>();
    private HashSet<Vector2Int> generatedChunks = new HashSet<Vector2Int>();
    private Vector3 totalWorldShift;
    private float updateTimer;
    private Dravelin_Network network;

    public List<ChunkPoint> ChunkPoints => chunkPoints;

    #region Unity Calls
    private void Awake()
    {
        ComponentManager<ChunkManager>.Value = this;
        ObjectIndex = ManagerObjectIndex;
        NetworkIDManager.AddNetworkID(this, typeof(ChunkManager));
        WorldShiftManager.OnWorldShift += OnWorldShift;

        foreach (Landmark landmark in GetComponentsInChildren<Landmark>(true))
        {
            landmark.gameObject.SetActive(false);
            WorldManager.AllLandmarks.Add(landmark);
        }
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;

        foreach (Landmark landmark in WorldManager.AllLandmarks)
        {
            landmark.Initialize();
        }
        Dravelin_Network.IsAllLandmarksLoaded = true;
    }

    protected override void OnDestroy()
    {
        NetworkIDManager.RemoveNetworkID(this, typeof(ChunkManager));
        WorldShiftManager.OnWorldShift -= OnWorldShift;
        Dravelin_Network.IsAllLandmarksLoaded = false;
    }

    private void Update()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        updateTimer -= Time.deltaTime;
        Raft raft = ComponentManager<Raft>.Value;
        if (updateTimer > 0f || raft == null || SaveAndLoad.IsGameLoading)
        {
            return;
        }
        updateTimer = updateInterval;

        Vector3 raftPosition = raft.transform.position;
        GenerateChunksAround(raftPosition);

        for (int i = chunkPoints.Count - 1; i >= 0; i--)
        {
            ChunkPoint point = chunkPoints[i];
            float distance = point.worldPosition.DistanceXZ(raftPosition);

            if (distance >= removeDistance)
            {
                RemoveChunkPoint(point);
            }
            else if (point.landmark == null && distance <= spawnDistance)
            {
                SpawnLandmarkNetworked(point);
            }
        }
    }
    #endregion

    #region Chunk points
    private void GenerateChunksAround(Vector3 position)
    {
        Vector3 unshiftedPosition = position - totalWorldShift;
        int chunkX = Mathf.FloorToInt(unshiftedPosition.x / ChunkSize);
        int chunkZ = Mathf.FloorToInt(unshiftedPosition.z / ChunkSize);

        for (int x = chunkX - chunkGenerationRadius; x <= chunkX + chunkGenerationRadius; x++)
        {
            for (int z = chunkZ - chunkGenerationRadius; z <= chunkZ + chunkGenerationRadius; z++)
            {
                if (generatedChunks.Add(new Vector2Int(x, z)))
                {
                    GenerateChunk(x, z, position);
                }
            }
        }
    }

    private void GenerateChunk(int x, int z, Vector3 raftPosition)
    {
        foreach (ChunkSpawnRule rule in spawnRules)
        {
            if (Random.value >= rule.spawnChancePerChunk)
            {
                continue;
            }

            Vector3 position = new Vector3((x + Random.value) * ChunkSize, 0f, (z + Random.value) * ChunkSize) + totalWorldShift;
            position.y = 0f;

            if (position.DistanceXZ(raftPosition) >= minGenerationDistanceToRaft
                && chunkPoints.TrueForAll(p => p.worldPosition.DistanceXZ(position) >= System.Math.Max(p.rule.minDistanceToOtherPoints, rule.minDistanceToOtherPoints)))
            {
                chunkPoints.Add(new ChunkPoint(rule, position));
            }
        }
    }

    public void AddChunkPointCheat(ChunkPointType chunkPointType, Vector3 offsetFromRaft)
    {
        ChunkSpawnRule rule = spawnRules.Find(r => r.chunkPointType == chunkPointType);
        Raft raft = ComponentManager<Raft>.Value;
        if (rule == null || raft == null)
        {
            return;
        }

        Vector3 position = raft.transform.position + offsetFromRaft;
        position.y = 0f;
        chunkPoints.Add(new ChunkPoint(rule, position));
        updateTimer = 0f;
    }

    public void ClearAllChunkPoints()
    {
        for (int i = chunkPoints.Count - 1; i >= 0; i--)
        {
            RemoveChunkPoint(chunkPoints[i]);
        }
    }

    public void ClearChunkPoints(ChunkPointType chunkPointType)
    {
        for (int i = chunkPoints.Count - 1; i >= 0; i--)
        {
            if (chunkPoints[i].rule.chunkPointType == chunkPointType)
            {
                RemoveChunkPoint(chunkPoints[i]);
            }
        }
    }

    private void RemoveChunkPoint(ChunkPoint point)
    {
        chunkPoints.Remove(point);

        if (point.landmark != null)
        {
            if (Dravelin_Network.IsHost)
            {
                network.RPC(new Message_ChunkManager_Landmark(Messages.ChunkManager_RemoveLandmark, network.NetworkIDManager, ObjectIndex, point.landmark), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            RemoveLandmark(point.landmark);
        }
    }

    private void OnWorldShift(Vector3 shift)
    {
        totalWorldShift += shift;
        foreach (ChunkPoint point in chunkPoints)
        {
            point.worldPosition += shift;
        }
    }
    #endregion

    #region Landmarks
    private ChunkSpawnRule GetRuleOfLandmark(Landmark landmark)
    {
        return spawnRules.Find(r => r.landmarks.Contains(landmark));
    }

    private void SpawnLandmarkNetworked(ChunkPoint point)
    {
        Landmark landmark = point.rule.landmarks.Find(l => l != null && !l.isSpawned);
        if (landmark == null)
        {
            return;
        }

        point.landmark = landmark;
        PlaceLandmark(landmark, point.worldPosition, Random.Range(0f, 360f));
        landmark.OnSpawn();

        network.RPC(new Message_ChunkManager_Landmark(Messages.ChunkManager_SpawnLandmark, network.NetworkIDManager, ObjectIndex, landmark), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    public void PlaceLandmark(Landmark landmark, Vector3 position, float yRotation)
    {
        landmark.transform.SetPositionAndRotation(position, Quaternion.Euler(0f, yRotation, 0f));
        landmark.isSpawned = true;
        landmark.gameObject.SetActive(true);

        ChunkSpawnRule rule = GetRuleOfLandmark(landmark);
        if (rule != null && !chunkPoints.Exists(p => p.landmark == landmark))
        {
            chunkPoints.Add(new ChunkPoint(rule, position) { landmark = landmark });
        }
    }

    public void RemoveLandmark(Landmark landmark)
    {
        chunkPoints.RemoveAll(p => p.landmark == landmark);
        landmark.OnRemove();
        landmark.gameObject.SetActive(false);
    }
    #endregion

    #region Network
    public override List<RGD> Serialize_SaveMultiple()
    {
        List<RGD> rgdLandmarks = new List<RGD>();
        foreach (Landmark landmark in WorldManager.AllLandmarks)
        {
            rgdLandmarks.Add(new RGD_Landmark(landmark));
        }
        return rgdLandmarks;
    }

    public override void Serialize_CreateFromIDManager(List<Message_NetworkBehaviour> msgs)
    {
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        foreach (Landmark landmark in WorldManager.AllLandmarks)
        {
            Message_ChunkManager_Landmark msg = new Message_ChunkManager_Landmark(Messages.ChunkManager_SpawnLandmark, network.NetworkIDManager, ObjectIndex, landmark);
            msg.rgdLandmark = new RGD_Landmark(landmark);
            msgs.Add(msg);
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Message_ChunkManager_Landmark landmarkMsg = msg as Message_ChunkManager_Landmark;
        Landmark landmark = landmarkMsg != null ? WorldManager.AllLandmarks.Find(l => l.uniqueLandmarkIndex == landmarkMsg.uniqueLandmarkIndex) : null;
        if (landmark == null || Dravelin_Network.IsHost)
        {
            return base.Deserialize(msg, remoteID);
        }

        switch (msg.Type)
        {
            case Messages.ChunkManager_SpawnLandmark:
                if (landmarkMsg.rgdLandmark != null)
                {
                    landmarkMsg.rgdLandmark.RestoreLandmark(landmark, false);
                }
                else
                {
                    PlaceLandmark(landmark, landmarkMsg.position.Value, landmarkMsg.yRotation);
                    landmark.OnSpawn();
                }
                return false;

            case Messages.ChunkManager_RemoveLandmark:
                RemoveLandmark(landmark);
                return false;
        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion
}
