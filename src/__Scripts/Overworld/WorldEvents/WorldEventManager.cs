using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldEventManager : MonoBehaviour
{
    public static List<WorldEvent> worldEvents = new List<WorldEvent>();

    private void Awake()
    {
        ComponentManager<WorldEventManager>.Value = this;
        worldEvents = Resources.LoadAll<SO_WorldEvent>("WorldEvents").Select(eventData => new WorldEvent(eventData)).ToList();
    }

    private void Update()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        foreach (WorldEvent worldEvent in worldEvents)
        {
            worldEvent.timer -= Time.deltaTime;
            if (worldEvent.timer > 0f)
            {
                continue;
            }

            if (worldEvent.isActive)
            {
                StopEvent(worldEvent);
            }
            else if (worldEvent.eventData.IsEventStartable())
            {
                StartEvent(worldEvent);
            }
            else
            {
                worldEvent.timer = worldEvent.eventData.RandomInterval;
            }
        }
    }

    public static WorldEvent GetWorldEventFromType(SO_WorldEvent.WorldEventType worldEventType)
    {
        return worldEvents.Find(e => e.eventData.worldEventType == worldEventType);
    }

    public void StartEvent(WorldEvent worldEvent)
    {
        Network_Host_Entities networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
        Raft raft = ComponentManager<Raft>.Value;
        Vector3 position = raft.transform.position;

        if (networkHostEntities.GetSpawnPositionDontCollideWithChunkPoint(ref position, worldEvent.eventData.spawnDistance, 10))
        {
            worldEvent.spawnedEntity = networkHostEntities.CreateAINetworkBehaviour(worldEvent.eventData.entityToSpawn, position);
        }

        worldEvent.isActive = true;
        worldEvent.timer = worldEvent.eventData.RandomDuration;
    }

    public void StopEvent(WorldEvent worldEvent)
    {
        if (worldEvent.spawnedEntity != null)
        {
            NetworkIDManager.SendIDBehaviourDead(worldEvent.spawnedEntity.ObjectIndex, typeof(AI_NetworkBehaviour), true);
            worldEvent.spawnedEntity = null;
        }

        worldEvent.isActive = false;
        worldEvent.timer = worldEvent.eventData.RandomInterval;
    }
}
