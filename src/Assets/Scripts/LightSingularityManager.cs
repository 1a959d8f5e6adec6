using System.Collections.Generic;
using UnityEngine;

public class LightSingularityManager : MonoBehaviour
{
    public float torchPlaceFindDistance = 5f;
    public float singularityMergeRange = 6f;
    public float lightIntensityDividedByAmountMultiplier = 4f;

    [SerializeField] private LightSingularity singularityPrefab;
    [SerializeField] private LayerMask viewObstructionMask = 0;

    private List<LightSingularityExternal> lights = new List<LightSingularityExternal>();
    private List<LightSingularity> singularities = new List<LightSingularity>();

    private void Awake()
    {
        ComponentManager<LightSingularityManager>.Value = this;
    }

    public void AddLight(LightSingularityExternal light)
    {
        if (!lights.Contains(light))
        {
            lights.Add(light);
        }
    }

    public void RemoveLight(LightSingularityExternal light)
    {
        lights.Remove(light);
    }

    public void RemoveLightSingularity(LightSingularity singularity)
    {
        if (singularity == null)
        {
            return;
        }

        singularities.Remove(singularity);
        Destroy(singularity.gameObject);
    }

    public bool AreLightsInRangeAndInView(Transform from, Transform to, float range)
    {
        if (from == null || to == null || Vector3.Distance(from.position, to.position) > range)
        {
            return false;
        }

        return !Physics.Linecast(from.position, to.position, viewObstructionMask, QueryTriggerInteraction.Ignore);
    }

    public List<GameObject> FindNearbyLights(Transform origin, float range, bool requireInView)
    {
        List<GameObject> nearbyLights = new List<GameObject>();

        foreach (LightSingularityExternal light in lights)
        {
            if (light == null)
            {
                continue;
            }

            bool inRange = requireInView ? AreLightsInRangeAndInView(origin, light.lightOffsetPosition, range) : Vector3.Distance(origin.position, light.lightOffsetPosition.position) <= range;
            if (inRange)
            {
                nearbyLights.Add(light.gameObject);
            }
        }

        return nearbyLights;
    }

    public List<LightSingularity> FilterOutSingularitiesFromExternals(GameObject[] lightObjects)
    {
        List<LightSingularity> found = new List<LightSingularity>();

        foreach (GameObject lightObject in lightObjects)
        {
            LightSingularityExternal external = lightObject.GetComponent<LightSingularityExternal>();
            if (external != null && external.IsSingularity && external.MorphedLightSingularity != null && !found.Contains(external.MorphedLightSingularity))
            {
                found.Add(external.MorphedLightSingularity);
            }
        }

        return found;
    }

    public void CreateNewSingularityFromMultiple(GameObject[] lightObjects)
    {
        List<LightSingularityExternal> externals = new List<LightSingularityExternal>();

        foreach (GameObject lightObject in lightObjects)
        {
            LightSingularityExternal external = lightObject != null ? lightObject.GetComponent<LightSingularityExternal>() : null;
            if (external != null && !external.IsSingularity)
            {
                externals.Add(external);
            }
        }

        if (externals.Count == 0)
        {
            return;
        }

        LightSingularity singularity = Instantiate(singularityPrefab, externals[0].lightOffsetPosition.position, Quaternion.identity, transform);
        singularity.LightComponent.color = externals[0].lightColor;
        singularities.Add(singularity);

        foreach (LightSingularityExternal external in externals)
        {
            singularity.AddExternalToExternalList(external);
            external.SetAsPartOfSingularity(true, singularity);
        }

        RefreshSingularity(singularity, externals[0].lightRange, externals[0].intensity);
    }

    public bool MergeLightToSingularity(LightSingularityExternal light, List<LightSingularity> nearbySingularities)
    {
        foreach (LightSingularity singularity in nearbySingularities)
        {
            if (singularity == null || !AreLightsInRangeAndInView(light.lightOffsetPosition, singularity.transform, singularityMergeRange))
            {
                continue;
            }

            if (light.MorphedLightSingularity != singularity)
            {
                singularity.AddExternalToExternalList(light);
                light.SetAsPartOfSingularity(true, singularity);
                RefreshSingularity(singularity, light.lightRange, light.intensity);
            }

            foreach (LightSingularity other in nearbySingularities)
            {
                if (other != null && other != singularity && singularities.Contains(other) && AreLightsInRangeAndInView(singularity.transform, other.transform, singularityMergeRange))
                {
                    singularity.MergeWithOtherSingularity(other);
                }
            }

            return true;
        }

        return false;
    }

    private void RefreshSingularity(LightSingularity singularity, float baseRange, float baseIntensity)
    {
        singularity.AverageOutSingularityPosition();
        singularity.UpdateFurthestExternalInfo();
        singularity.UpdateLightRangeToProper(baseRange);
        singularity.UpdateLightIntensity(baseIntensity);
    }
}
