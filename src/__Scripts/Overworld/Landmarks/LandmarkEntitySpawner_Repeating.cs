/*
 * Keeps respawning its entity on the host. While no living entity exists, a timer counts down, and
 * every trySpawnInterval seconds it tries to spawn. A try is skipped while a player is inside the
 * spawn zone.
 */
using UnityEngine;

public class LandmarkEntitySpawner_Repeating : LandmarkEntitySpawner
{
    [SerializeField]
    GizmoBox spawnZone;

    [SerializeField, Min(1f)]
    float trySpawnInterval = 10f;
    float spawnTimer;

    static Dravelin_Network network;
    public override void AwakeCall()
    {
        base.AwakeCall();
        if (Dravelin_Network.IsHost)
        {
            // The first try comes after a random 1 to trySpawnInterval seconds, so spawners that
            // wake together do not all try at once.
            spawnTimer = Random.Range(1f, trySpawnInterval);
        }
    }

    protected override void Start()
    {
        base.Start();
        if (Dravelin_Network.IsHost && network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }
    }

    protected virtual void Update()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        if (!HasSpawnedEntity())
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0f)
            {
                spawnTimer = trySpawnInterval;
                TryToSpawnEntity();
            }
        }
    }

    protected virtual void TryToSpawnEntity()
    {
        if (HasSpawnedEntity())
        {
            return;
        }

        if (spawnZone != null && spawnZone.IsColliding(false, LayerMasks.MASK_Players))
        {
            return;
        }

        CreateEntity();
    }
}
