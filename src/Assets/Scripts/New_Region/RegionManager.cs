using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks all registered regions and, on a timer, which regions and subregions contain the local
/// player.
/// </summary>
public class RegionManager : MonoBehaviour, SceneEventInterface
{
    public static List<Region> CurrentRegions = new List<Region>();

    public static List<Subregion> CurrentSubregions = new List<Subregion>();

    public static List<Region> AllRegions = new List<Region>();

    public static Action OnRegionUpdate = null;

    [SerializeField] private float updateCurrentRegionInterval = 1.0f;

    private Network_Player localPlayer = null;
    private float updateCurrentRegionTimer = 0;

    private void LateUpdate()
    {
        // The player may appear after this component, so the lookup repeats each frame until
        // found.
        if (localPlayer == null) localPlayer = ComponentManager<Network_Player>.Value;
        if (localPlayer == null) return;

        if (localPlayer != null)
        {
            updateCurrentRegionTimer += Time.deltaTime;
            // Region checks run once per interval (1 second by default); resetting to 0 drops any
            // overshoot.
            if (updateCurrentRegionTimer >= updateCurrentRegionInterval)
            {
                updateCurrentRegionTimer = 0;

                Vector3 calculatedPosition = Vector3.zero;
                // Third person samples the head bone, first person the camera.
                if (localPlayer.currentModel.thirdPersonSettings.ThirdPersonState)
                {
                    calculatedPosition = localPlayer.PlayerHeadBone.position;
                }
                else
                {
                    calculatedPosition = localPlayer.CameraTransform.position;
                }

                // The whole update is skipped while the head bone is missing.
                if (localPlayer.PlayerHeadBone != null)
                {
                    UpdateCurrentRegionAndSubregions(calculatedPosition);
                }
            }
        }

        // Subregion components tick every frame, but only for regions found at the last interval
        // check.
        foreach (var region in CurrentRegions)
        {
            if (region == null) continue;

            foreach (var subRegion in region.subregions)
            {
                if (subRegion == null) continue;
                    subRegion.LateUpdateSubRegion();
            }
        }
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.Unload)
        {
            // Clears all subscribers on unload so handlers from the old scene are not called.
            OnRegionUpdate = null;

            if (CurrentRegions != null) CurrentRegions.Clear();
            if (CurrentSubregions != null) CurrentSubregions.Clear();
        }
    }

    // NOTE: Updates current regions based on a position
    public static void UpdateCurrentRegionAndSubregions(Vector3 position)
    {
        // Setup lists
        if (CurrentRegions == null) CurrentRegions = new List<Region>(); else CurrentRegions.Clear();


        // Reset subregion properties before refreshing the list
        if (CurrentSubregions == null)
        {
            CurrentSubregions = new List<Subregion>();
        }
        else
        {
            // Flags on the previous subregions are cleared first; subregions still containing the
            // position are set again below.
            foreach(var sr in CurrentSubregions) sr.playerIsWithinSubregion = false;
            CurrentSubregions.Clear();
        }

        // With no registered regions both lists stay empty, but OnRegionUpdate still fires.
        if (AllRegions.ContainsItems())
        {
            // Goes through all regions to see which regions is overlapping the position
            foreach (Region region in AllRegions)
            {
                if (region == null) continue;
                if (region.regionArea == null)
                {
                    Debug.LogError("Region " + region.gameObject.name + " does not have a area variable assigned", region.gameObject); //NOTE: This is intentionally done to make it more visible that a region is misconfigured, even when not playing since there are a lot of log spam when playing the game
                    continue;
                }

                // Inactive regions stay registered but never count as current.
                if (region.gameObject.activeInHierarchy)
                {
                    float distanceToPoint = region.regionArea.GetNormalizedDistanceToPoint(position);
                    if (distanceToPoint > 0)
                    {
                        // Add this region to the current regions
                        CurrentRegions.Add(region);

                        // Performe subregion calculations
                        for(int subIndex = 0; subIndex < region.subregions.Length; subIndex++)
                        {
                            // Subregions of a region that does not contain the position keep the
                            // false flag set above.
                            Subregion subregion = region.subregions[subIndex];
                            if (subregion != null)
                            {
                                // Check whether the position is within this subregion
                                subregion.playerIsWithinSubregion = subregion.regionArea.GetNormalizedDistanceToPoint(position) > 0;

                                // Add this subregion to our list (if it is positive), this list will allow other scripts to query and get environment probe settings in this localized area of the map
                                if (subregion.playerIsWithinSubregion) CurrentSubregions.Add(subregion);
                            }
                        }
                    }
                }
            }
        }

        // Notify certain objects wanting to perform programmed calculations for when our region/subregions have changed
        if (OnRegionUpdate != null) OnRegionUpdate();
    }

    /// <summary>
    /// Duplicates are ignored, so a region is registered at most once.
    /// </summary>
    public static void AddGroup(Region group)
    {
        if (AllRegions.Contains(group) == false)
            AllRegions.Add(group);
    }

    public static void RemoveGroup(Region group)
    {
        AllRegions.Remove(group);
    }

    /// <summary>
    /// Returns null instead of an empty list when nothing matches; callers must null-check.
    /// </summary>
    public static List<Region> GetRegionsFromPosition(Vector3 position)
    {
        if (AllRegions == null) return null;

        List<Region> regions = null;
        foreach (Region region in AllRegions)
        {
            if (region == null) continue;
            if (region.regionArea == null)
            {
                Debug.LogError("Region " + region.gameObject.name + " does not have a area variable assigned", region.gameObject); //NOTE: This is intentionally done to make it more visible that a region is misconfigured, even when not playing since there are a lot of log spam when playing the game
                continue;
            }

            if (region.gameObject.activeInHierarchy)
            {
                float distanceToPoint = region.regionArea.GetNormalizedDistanceToPoint(position);
                if (distanceToPoint > 0)
                {
                    if (regions == null) regions = new List<Region>();
                    regions.AddUniqueOnly(region);
                }
            }
        }
        return regions;
    }

    /// <summary>
    /// Filters in place, removing regions where no subregion carries the given component type.
    /// </summary>
    public static List<Region> GetRegionsFromPosition(Vector3 position, Type subRegionComponentType)
    {
        List<Region> regions = GetRegionsFromPosition(position);
        if (regions.ContainsItems())
        {
            for (int i = 0; i < regions.Count; i++)
            {
                if (regions[i].ContainsSubRegionComponentType(subRegionComponentType) == false)
                {
                    regions.RemoveAt(i);
                    // Step back so the element shifted into index i is checked as well.
                    i--;
                }
            }
        }
        return regions;
    }
}
