/*
 * Spawns one networked AI entity at its position for a parent landmark and restores it from save
 * data. AwakeCall picks a random entity type and, on the host, subscribes to the landmark's reset
 * and removal events. On reset the host rerolls the type and, if spawnOnLandmarkReset is set,
 * calls CreateEntity. CreateEntity spawns only if ShouldSpawn is true and the game mode allows the
 * type. On removal the host reports the spawned entity dead. The entity's GameObject is hidden and
 * shown along with this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LandmarkEntitySpawner : MonoBehaviour
{
    public uint spawnerIndex;
    public AI_NetworkBehaviourType[] spawnabeEntityTypes;

    public Transform referencePoint;

    public Color gizmoColor = Color.magenta;

    /// <summary>
    /// Defaults to false, and CreateEntity returns null while it is false; LandmarkEntityCollection
    /// sets it for its spawners.
    /// </summary>
    [HideInInspector]
    public bool ShouldSpawn
    {
        get { return shouldSpawn; }
        set
        {
            shouldSpawn = value;
        }
    }

    [SerializeField]
    private bool spawnOnLandmarkReset = true;

    private bool shouldSpawn = false;
    public Landmark landmark;

    [HideInInspector]
    public AI_NetworkBehaviourType entityType = AI_NetworkBehaviourType.None;

    protected Network_Host_Entities networkHostEntities;
    /// <summary>
    /// Holds the entity this spawner created or restored; DisconnectCurrentEntityFromSpawner clears
    /// the link from both sides.
    /// </summary>
    public AI_NetworkBehaviour spawnedEntityBehaviour;

    public virtual void AwakeCall()
    {
        SetRandomEntityType();

        // AwakeCall has to run before the landmark's first reset, or that reset finds no handler
        // here.
        landmark = GetComponentInParent<Landmark>();

        if (landmark == null)
        {
            Debug.LogError("Can't find landmark, " + gameObject.name);
            return;
        }

        if (Dravelin_Network.IsHost)
        {
            landmark.OnLandmarkReset += OnLandmarkReset;
            landmark.OnLandmarkRemoved += OnLandmarkRemoved;
        }
    }

    protected virtual void Start()
    {
        networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
    }

    /// <summary>
    /// Disabling the spawner also hides its entity, and OnEnable shows it again.
    /// </summary>
    protected virtual void OnDisable()
    {
        if (spawnedEntityBehaviour != null)
        {
            spawnedEntityBehaviour.gameObject.SetActiveSafe(false);
        }
    }

    protected virtual void OnEnable()
    {
        if (spawnedEntityBehaviour != null)
        {
            spawnedEntityBehaviour.gameObject.SetActiveSafe(true);
        }
    }

    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = new Color(gizmoColor.r, gizmoColor.g, gizmoColor.b, 0.5f);
        Gizmos.DrawSphere(transform.position, 1f);
    }

    #region Spawning
    void OnLandmarkReset()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        // Entities are not created during a load; saved ones come back through Restore.
        if (SaveAndLoad.IsGameLoading)
        {
            return;
        }

        // The type is rerolled even when spawnOnLandmarkReset is off, so a later manual or
        // repeating spawn uses the new type.
        SetRandomEntityType();

        if (!spawnOnLandmarkReset)
        {
            return;
        }

        CreateEntity();
    }

    void OnLandmarkRemoved()
    {
        if (Dravelin_Network.IsHost && spawnedEntityBehaviour != null)
        {
            // Reports the entity dead through NetworkIDManager by its object index.
            NetworkIDManager.SendIDBehaviourDead(spawnedEntityBehaviour.ObjectIndex, typeof(AI_NetworkBehaviour), true);
        }
    }
    #endregion

    #region Restore Entity
    public void Restore(RGD_LandmarkSpawner rgdSpawner)
    {
        if (rgdSpawner != null)
        {
            if (rgdSpawner.spawnedEntityData != null)
            {
                // The coroutine runs on the GameManager singleton, so it does not depend on this
                // GameObject being active.
                GameManager.Singleton.StartCoroutine(RestoreLate(rgdSpawner));
            }
        }
    }

    protected virtual IEnumerator RestoreLate(RGD_LandmarkSpawner rgdSpawner)
    {
        yield return new WaitForSeconds(0.1f);

        if (networkHostEntities == null)
        {
            networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
        }

        entityType = rgdSpawner.spawnedEntityData.networkBehaviourType;
        RGD_AI_NetworkBehaviour data = rgdSpawner.spawnedEntityData;
        // The entity is recreated with its saved type, position, scale and both saved object
        // indexes, not fresh ones. The rest of the saved state is then applied to it.
        spawnedEntityBehaviour = networkHostEntities.CreateAINetworkBehaviour(data.networkBehaviourType, data.position.Value, data.scaleSize, data.aiObjectIndex, data.aiEntityObjectIndex, this);
        data.RestoreAINetworkBehaviour(spawnedEntityBehaviour);
    }
    #endregion

    public void DisconnectCurrentEntityFromSpawner()
    {
        if (spawnedEntityBehaviour != null)
        {
            spawnedEntityBehaviour.connectedSpawner = null;
            spawnedEntityBehaviour = null;
        }
    }

    #region Create entity
    public void ManuallySpawn()
    {
        CreateEntity();
    }
    protected bool HasSpawnedEntity()
    {
        // An entity that exists but is dead counts as not spawned, which lets the repeating
        // spawner replace it.
        return spawnedEntityBehaviour != null && !spawnedEntityBehaviour.networkEntity.IsDead;
    }

    void SpawnFake()
    {
        SetRandomEntityType();
        CreateEntity();
    }
    #endregion

    public void SetRandomEntityType()
    {
        if (spawnabeEntityTypes == null || spawnabeEntityTypes.Length == 0)
        {
            Debug.Log("spawnable entity types are not set in: " + transform.name + transform.root.name);
            return;
        }

        // The integer Range excludes the upper bound, so every index from 0 to Length - 1 can be
        // picked with equal chance.
        int randomType = Random.Range(0, spawnabeEntityTypes.Length);

        entityType = spawnabeEntityTypes[randomType];

    }

    bool ShouldEntityBeSpawnedInGamemode(SO_GameModeValue p_gameMode, AI_NetworkBehaviourType p_type)
    {
        //default
        bool canSpawn = true;

        // Only stone birds and pufferfish can be turned off by the game mode; every other type is
        // allowed.
        switch (p_type)
        {
            case AI_NetworkBehaviourType.StoneBird:
                if (p_gameMode.stonebirdVariables.shouldSpawn == false)
                    canSpawn = false;
                break;
            case AI_NetworkBehaviourType.PufferFish:
                if (p_gameMode.pufferfishVariables.shouldSpawn == false)
                    canSpawn = false;
                break;
        }

        return canSpawn;
    }

    /// <summary>
    /// The checks run in order: ShouldSpawn, then the game mode, then the entity manager lookup.
    /// Any failure returns null and leaves spawnedEntityBehaviour unchanged.
    /// </summary>
    protected virtual AI_NetworkBehaviour CreateEntity()
    {
        if (!ShouldSpawn)
        {
            return null;
        }

        if (!ShouldEntityBeSpawnedInGamemode(GameModeValueManager.GetCurrentGameModeValue(), entityType))
        {
            return null;
        }

        if (networkHostEntities == null)
        {
            networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
        }

        if (networkHostEntities != null)
        {
            // Spawns at this transform's position and passes this spawner along with the type.
            spawnedEntityBehaviour = networkHostEntities.CreateAINetworkBehaviour(entityType, transform.position, this);
            return spawnedEntityBehaviour;
        }
        return null;
    }
}
