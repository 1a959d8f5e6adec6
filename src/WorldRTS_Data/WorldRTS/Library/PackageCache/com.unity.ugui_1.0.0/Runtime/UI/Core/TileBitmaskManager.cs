/*
 * Holds a static registry of placed tiles per bitmask type, together with the tile bitmask assets
 * loaded from the Resources folder "TileBitmaskAssets". Tiles are found by scanning their type's
 * list and comparing grid-snapped locked-pivot positions. A bitmask value is resolved through the
 * first asset of the matching type. The registry is cleared on scene cleanup and can be rebuilt
 * from every tile in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileBitmaskManager : MonoBehaviour, SceneEventInterface
{
    /// <summary>
    /// Static, so every manager instance and every tile share one registry until OnSceneCleanup
    /// clears it.
    /// </summary>
    private static Dictionary<TileBitmaskType, List<BitmaskTile>> tileDictionary = new Dictionary<TileBitmaskType, List<BitmaskTile>>();
    private static SO_TileBitmask[] bitmaskAssets = null;

    public void OnSceneEvent(SceneEvent sceneEvent)
    {
        switch (sceneEvent)
        {
            case SceneEvent.OnSceneCleanup:
                tileDictionary.Clear();
                break;
        }
    }

    public void Awake()
    {
        LoadBitmaskAssets();
    }

    public static void AddTile(BitmaskTile tile)
    {
        if (tile == null) return;
        List<BitmaskTile> bitmaskTiles = null;
        if (tileDictionary.ContainsKey(tile.BitmaskType))
        {
            bitmaskTiles = tileDictionary[tile.BitmaskType];
        }
        else
        {
            bitmaskTiles = new List<BitmaskTile>();
            tileDictionary.Add(tile.BitmaskType, bitmaskTiles);
        }

        // No duplicate check: a tile added twice is stored twice, and RemoveTile's List.Remove
        // drops only one entry.
        bitmaskTiles.Add(tile);
    }

    public static void RemoveTile(BitmaskTile tile)
    {
        if (tile == null) return;
        if (tileDictionary.ContainsKey(tile.BitmaskType))
        {
            tileDictionary[tile.BitmaskType].Remove(tile);
        }
    }

    /// <summary>
    /// Linear scan over all tiles of the type, snapping each on every call; returns the first
    /// match, or null when the type has no list.
    /// </summary>
    public static BitmaskTile TileExistAtPosition(TileBitmaskType type, Vector3 localPosition)
    {
        if (tileDictionary.ContainsKey(type))
        {
            BlockCreator.SnapBuildPosition(ref localPosition);

            List<BitmaskTile> bitmaskTiles = tileDictionary[type];

            for (int i = 0; i < bitmaskTiles.Count; i++)
            {
                Vector3 possibleBitmaskTileLocalPosition = BlockCreator.WorldToLocalLockedPivot(bitmaskTiles[i].transform.position);
                BlockCreator.SnapBuildPosition(ref possibleBitmaskTileLocalPosition);

                if (possibleBitmaskTileLocalPosition == localPosition)
                {
                    return bitmaskTiles[i];
                }
            }
        }
        return null;
    }

    public static TileBitmaskConnection GetBitmaskConnectionFromBitmaskValue(TileBitmaskType type, int bitmaskValue)
    {
        // Loads lazily so lookups work even before Awake has run.
        if (bitmaskAssets == null)
            LoadBitmaskAssets();

        if (bitmaskAssets != null)
        {
            for (int i = 0; i < bitmaskAssets.Length; i++)
            {
                SO_TileBitmask asset = bitmaskAssets[i];
                if (asset.bitmaskType == type)
                {
                    // The first asset whose type matches answers, even if it yields null for that
                    // value.
                    return asset.GetBitmaskConnectionFromBitmaskValue(bitmaskValue);
                }
            }
        }
        else
            Debug.LogError("Could not load bitmask mesh with type " + type + " because bitmaskassets failed to load");

        return null;
    }

    private static void LoadBitmaskAssets()
    {
        bitmaskAssets = Resources.LoadAll<SO_TileBitmask>("TileBitmaskAssets");
    }

    public void RefreshBitmasktilesInScene()
    {
        LoadBitmaskAssets();
        tileDictionary.Clear();

        //find all tiles in scene
        BitmaskTile[] tiles = FindObjectsOfType<BitmaskTile>();

        //"auto register" all tiles
        for (int i = 0; i < tiles.Length; i++)
        {
            AddTile(tiles[i]);
        }

        //refresh all tiles
        for (int i = 0; i < tiles.Length; i++)
        {
            // Runs only after every tile is registered, since each Refresh looks up neighbours in
            // the registry; neighbours are not cascaded because every tile gets its own call.
            tiles[i].Refresh(false);
        }
    }
}
