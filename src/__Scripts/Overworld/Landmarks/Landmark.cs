/*
 * Ties a landmark's child items, entity spawners and treasure points to the landmark's spawn and
 * removal cycle. Initialize runs once. It caches every LandmarkItem under the transform with its
 * position relative to the root, and every LandmarkEntitySpawner child, including inactive ones.
 * On the host of a new game it also gives each networked item an object index. OnSpawn marks the
 * landmark spawned and calls ResetPickups, which raises OnLandmarkReset, lets the host roll
 * treasure points, sends an OnLandmarkReset message and resets each cached item. OnRemove raises
 * OnLandmarkRemoved and clears the treasure points tied to this transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;

public class Landmark : MonoBehaviour
{
    /// <summary>
    /// Raised by ResetPickups before treasures are generated; spawners subscribe to it on the host
    /// in their AwakeCall.
    /// </summary>
    public System.Action OnLandmarkReset;
    /// <summary>
    /// Raised first in OnRemove, before this landmark's treasure points are removed.
    /// </summary>
    public System.Action OnLandmarkRemoved;

    public ValidTerrainPointGenerator terrainPointGenerator;
    public SO_TreasureLootSettings treasureLootSetting;
    /// <summary>
    /// Filled in Initialize and looked up again in GenerateTreasures if it is still null there.
    /// </summary>
    TreasurePointManager treasurePointManager;

    public uint uniqueLandmarkIndex;
    [HideInInspector]
    public LandmarkItem[] landmarkItems;
    [HideInInspector]
    public LandmarkEntitySpawner[] spawners;


    [SerializeField]
    public bool isSpawned;
    public bool containsNonResetableLandmarkItem;

    /// <summary>
    /// Makes Initialize run once per instance; ResetPickups and GetLandmarkItemByLocalPosition call
    /// Initialize lazily when it has not run yet.
    /// </summary>
    bool initialized;

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;
        treasurePointManager = ComponentManager<TreasurePointManager>.Value;

        List<LandmarkItem> itemList = null;
        // itemList starts null and is filled by reference; landmarkItems is only assigned below
        // when at least one item was found.
        transform.GetComponentsInChildrenRecursively(ref itemList);

        if (itemList.ContainsItems())
        {
            landmarkItems = itemList.ToArray();

            foreach (LandmarkItem item in landmarkItems)
            {
                if (item != null)
                {
                    // Storing each item's position relative to the root lets an item be identified
                    // by where it sits in the landmark.
                    item.localLandmarkPosition = transform.GetLocalPositionComparedToRoot(item.transform);
                }
            }
        }

        spawners = transform.GetComponentsInChildren<LandmarkEntitySpawner>(true);

        //Assign indexes on the start of a new game
        if (Dravelin_Network.IsHost && GameManager.IsInNewGame)
        {
            AssignItemIndexes();
        }
    }

    public void OnSpawn()
    {
        isSpawned = true;
        ResetPickups();
    }

    public void OnRemove()
    {
        isSpawned = false;
        OnLandmarkRemoved?.Invoke();

        if (treasurePointManager != null && transform != null)
        {
            treasurePointManager.RemoveTreasurePointsViaTransformReference(transform);
        }
    }

    public void ResetPickups()
    {
        if (!initialized)
        {
            Initialize();
        }
        // Subscribers such as spawners run before the host rolls treasures and before the items
        // are reset.
        SendOnLandmarkReset();

        if (Dravelin_Network.IsHost)
        {
            GenerateTreasures();
        }

        // SendMessage reaches only components on this GameObject, not its children;
        // DontRequireReceiver stops Unity reporting an error when none handles it.
        SendMessage("OnLandmarkReset", SendMessageOptions.DontRequireReceiver);

        if (landmarkItems != null)
        {
            foreach (var item in landmarkItems)
            {
                item.OnLandmarkReset();
            }
        }
    }

    public void SendOnLandmarkReset()
    {
        OnLandmarkReset?.Invoke();
    }

    #region LandmarkItems
    public LandmarkItem GetLandmarkItemByLocalPosition(Vector3 localPosition)
    {
        if (!initialized)
        {
            Initialize();
        }

        if (landmarkItems != null)
        {
            // Items match within 0.01 units, so small float drift still finds the item; the first
            // match in array order is returned.
            float seperation = 0.01f;
            foreach (LandmarkItem item in landmarkItems)
            {
                // Computed fresh instead of read from localLandmarkPosition, so an item that moved
                // after Initialize is matched where it is now.
                Vector3 localPos = transform.GetLocalPositionComparedToRoot(item.transform);
                if (Vector3.Distance(localPosition, localPos) <= seperation)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public void AssignItemIndexes()
    {
        if (landmarkItems == null)
        {
            return;
        }

        for (int i = 0; i < landmarkItems.Length; i++)
        {
            LandmarkItem item = landmarkItems[i];

            if (item == null)
            {
                continue;
            }

            // Only items with a network ID component get an index, each taking its own from
            // SaveAndLoad.
            if (item.connectedBehaviourID != null)
            {
                item.AssignIndexAndTrack(SaveAndLoad.GetUniqueObjectIndex());
            }
        }
    }
    #endregion

    void GenerateTreasures()
    {
        if (treasureLootSetting == null)
        {
            return;
        }
        if (treasurePointManager == null)
        {
            treasurePointManager = ComponentManager<TreasurePointManager>.Value;
        }

        // No treasures are rolled while a game is loading.
        if (!SaveAndLoad.IsGameLoading)
        {
            if (treasurePointManager != null && terrainPointGenerator != null)
            {

                // Rolls a count from numberOfTreasures and asks the generator for that many
                // points. Each point gets one random TreasurePoint from the loot table, and a
                // point whose roll comes back null gets no treasure.
                List<Vector3> points = terrainPointGenerator.GetValidPoints(treasureLootSetting.numberOfTreasures.GetRandomValue());
                foreach (var point in points)
                {
                    TreasurePoint item = treasureLootSetting.lootTable.GetRandomItem<TreasurePoint>();
                    if (item != null)
                    {
                        treasurePointManager.AddTreasurePointNetworked(transform, point, item.uniqueTreasureIndex);
                    }
                }
            }
            else
            {
                Debug.Log("TreasurePointmanager or terrainPointGenerator data is null");
            }
        }
    }
}
