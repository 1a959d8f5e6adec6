using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "WorldEvent", menuName = "Raft/WorldEvent")]
public class SO_WorldEvent : ScriptableObject
{
    public enum WorldEventType
    {
        Whale,
        Dolphins
    }

    public WorldEventType worldEventType;
    public List<Restriction> eventStartRestrictions = new List<Restriction>();
    public AI_NetworkBehaviourType entityToSpawn;
    public float spawnDistance = 100f;
    [SerializeField] private float minDuration = 120f;
    [SerializeField] private float maxDuration = 300f;
    [SerializeField] private float minInterval = 600f;
    [SerializeField] private float maxInterval = 1800f;

    public float RandomDuration => Random.Range(minDuration, maxDuration);
    public float RandomInterval => Random.Range(minInterval, maxInterval);

    public bool IsEventStartable()
    {
        WorldEvent worldEvent = WorldEventManager.GetWorldEventFromType(worldEventType);
        return eventStartRestrictions.TrueForAll(restriction => !restriction.IsRestricted(worldEvent));
    }
}
