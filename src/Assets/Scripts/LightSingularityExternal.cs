/*
 * Represents one placed light block that can join a LightSingularity, so that nearby blocks share
 * a single Light. Once placed, it registers with the LightSingularityManager. It then either joins
 * a nearby singularity or asks the manager to form a new group from nearby lights.
 * UpdateLightConnectivity repeats that check later and drops membership when the block loses range
 * or view of its singularity. On destruction the block unregisters. It then either removes a
 * singularity it alone belonged to, or leaves it and makes it recompute its position, range and
 * intensity.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightSingularityExternal : MonoBehaviour
{
    public float lightRange = 3f;
    public float intensity = 1.5f;
    private LightSingularityManager lightManager;
    [SerializeField]
    private bool isSingularity;

    [SerializeField]
    private LightSingularity morphedLightSingularity;
    public Transform lightOffsetPosition;

    public Color lightColor;

    /// <summary>
    /// lightManager is only fetched on placement, which is why OnDestroy returns early for blocks
    /// that were never placed.
    /// </summary>
    private bool hasBeenPlaced;

    public bool IsSingularity
    {
        get
        {
            return isSingularity;
        }

        set
        {
            isSingularity = value;
        }
    }

    public LightSingularity MorphedLightSingularity
    {
        get
        {
            return morphedLightSingularity;
        }

        set
        {
            morphedLightSingularity = value;
        }
    }

    public void OnBlockPlaced()
    {
        lightManager = ComponentManager<LightSingularityManager>.Value;
        hasBeenPlaced = true;
        OnPlaceLight();
    }

    public void OnDestroy()
    {
        if (hasBeenPlaced == false)
        {
            return;
        }

        lightManager.RemoveLight(this);

        if (MorphedLightSingularity != null)
        {
            // A singularity whose only member is this block is removed entirely, instead of being
            // recalculated around an empty list.
            if (MorphedLightSingularity.GetExternals().Count == 1)
            {
                MorphedLightSingularity.RemoveExternalFromList(this);
                lightManager.RemoveLightSingularity(MorphedLightSingularity);
                MorphedLightSingularity = null;
            }
            else
            {
                DisconnectFromSingularity();
            }
        }
    }

    public void SetAsPartOfSingularity(bool p_value, LightSingularity p_singularity)
    {
        IsSingularity = p_value;
        MorphedLightSingularity = p_singularity;
    }

    public void OnPlaceLight()
    {
        lightManager.AddLight(this);
        ChooseWhichLightToBecome();
    }

    public void ChooseWhichLightToBecome()
    {
        // Searches within torchPlaceFindDistance of the offset point. The manager then splits the
        // singularities out of the results.
        List<GameObject> nearbyLights = lightManager.FindNearbyLights(lightOffsetPosition, lightManager.torchPlaceFindDistance, true);
        List<LightSingularity> allNearbySingularities = lightManager.FilterOutSingularitiesFromExternals(nearbyLights.ToArray());

        if (allNearbySingularities.Count <= 0)
        {
            // With no singularity nearby, the manager builds a group from all the nearby lights.
            lightManager.CreateNewSingularityFromMultiple(nearbyLights.ToArray());
        }
        else if (allNearbySingularities.Count >= 1)
        {
            for (int i = 0; i < allNearbySingularities.Count; i++)
            {
                // Tries the merge once per nearby singularity. Each failed attempt with at least
                // two nearby lights asks the manager for a new group.
                bool mergedLightWithSingularity = lightManager.MergeLightToSingularity(this, allNearbySingularities);

                if (mergedLightWithSingularity == false && nearbyLights.Count >= 2)
                {
                    lightManager.CreateNewSingularityFromMultiple(nearbyLights.ToArray());
                }
            }
        }
    }

    public void UpdateLightConnectivity()
    {
        List<GameObject> nearbyLights = lightManager.FindNearbyLights(lightOffsetPosition, lightManager.torchPlaceFindDistance, true);
        List<LightSingularity> allNearbySingularities = lightManager.FilterOutSingularitiesFromExternals(nearbyLights.ToArray());

        if (allNearbySingularities.Count <= 0)
        {
            lightManager.CreateNewSingularityFromMultiple(nearbyLights.ToArray());
        }
        else if (allNearbySingularities.Count >= 0)
        {
            for (int i = 0; i < allNearbySingularities.Count; i++)
            {
                if (IsSingularity)
                {
                    // A block already in a singularity only tests whether it can still reach that
                    // singularity, and leaves it on failure.
                    bool stillSingularity = CheckConnectivityToMorphedSingularity();

                    if (stillSingularity == false)
                    {
                        DisconnectFromSingularity();
                    }
                }
                else
                {
                    bool mergedLightWithSingularity = lightManager.MergeLightToSingularity(this, allNearbySingularities);

                    if (mergedLightWithSingularity == false && nearbyLights.Count >= 2)
                    {
                        lightManager.CreateNewSingularityFromMultiple(nearbyLights.ToArray());
                    }
                }
            }
        }
    }

    private bool CheckConnectivityToMorphedSingularity()
    {
        bool isStillWithinRange = lightManager.AreLightsInRangeAndInView(lightOffsetPosition.transform, MorphedLightSingularity.transform, lightManager.torchPlaceFindDistance);

        if (isStillWithinRange)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void DisconnectFromSingularity()
    {
        // Leaves the list first, so the position average, furthest member, range (base 9) and
        // intensity (base 1.5) are all computed without this block. The reference is cleared last
        // because those calls go through it.
        MorphedLightSingularity.RemoveExternalFromList(this);
        MorphedLightSingularity.AverageOutSingularityPosition();
        MorphedLightSingularity.UpdateFurthestExternalInfo();
        MorphedLightSingularity.UpdateLightRangeToProper(9);
        MorphedLightSingularity.UpdateLightIntensity(1.5f);
        MorphedLightSingularity = null;
        IsSingularity = false;
    }
}
