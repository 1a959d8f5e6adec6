/*
 * Stands for a group of LightSingularityExternal lights merged into one shared Light, whose
 * position, range and intensity are derived from the group. Externals join and leave through the
 * add, remove, merge and recheck methods, which LightSingularityExternal and the
 * LightSingularityManager drive. After membership changes, callers recompute the furthest member,
 * then the range, then the intensity. A group left empty by null cleanup asks the manager to
 * remove it. lightManager is fetched from the ComponentManager on enable and again at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightSingularity : MonoBehaviour
{
    /// <summary>
    /// Holds the members of this group. Adds skip duplicates, but destroyed members can stay as
    /// null entries until RemoveNullExternalsCheck runs.
    /// </summary>
    private List<LightSingularityExternal> externals = new List<LightSingularityExternal>();
    private LightSingularityManager lightManager;
    /// <summary>
    /// Cached by UpdateFurthestExternalInfo and read by GetDistanceToFurthestAwayExternal, which
    /// returns 0 while this is unset.
    /// </summary>
    private LightSingularityExternal currentFurthestExternal;
    /// <summary>
    /// Holds the last intensity set by UpdateLightIntensity, or the one read at Start.
    /// LightFlickering reads it as its base.
    /// </summary>
    public float currentIntensity;

    [SerializeField] private Light lightComponent;
    public float maxIntensity = 3.5f;
    public Light LightComponent
    {
        get
        {
            return lightComponent;
        }

        // Assigning a non-null Light also enables it.
        set
        {
            lightComponent = value;
            SetLightActive(LightComponent, value != null);
        }
    }

    public float maxRange = 120f;

    private void Awake()
    {
        lightComponent = GetComponent<Light>();

        if (lightComponent == null)
        {
            Debug.LogError("Something is le wrong");
        }
    }

    private void OnEnable()
    {
        lightManager = ComponentManager<LightSingularityManager>.Value;
    }

    private void Start()
    {
        lightManager = ComponentManager<LightSingularityManager>.Value;
        currentIntensity = LightComponent.intensity;
    }

    /// <summary>
    /// Returns the list field itself, so callers see membership as it changes.
    /// </summary>
    public List<LightSingularityExternal> GetExternals()
    {
        return externals;
    }

    public void AddExternalToExternalList(LightSingularityExternal p_external)
    {
        if (!externals.Contains(p_external))
        {
            externals.Add(p_external);
        }
    }

    public void RemoveExternalFromList(LightSingularityExternal p_external)
    {
        externals.Remove(p_external);
    }

    private void SetLightActive(Light p_light, bool p_value)
    {
        p_light.enabled = p_value;
    }

    public void ModifyLightRange(float range)
    {
        LightComponent.range += range;

        if (LightComponent.range > maxRange)
        {
            LightComponent.range = maxRange;
        }
    }

    public void SetLightRange(float p_range)
    {
        if (p_range > maxRange)
        {
            p_range = maxRange;
        }

        LightComponent.range = p_range;
    }

    public float GetDistanceToFurthestAwayExternal()
    {
        if(currentFurthestExternal != null)
        {
            return Vector3.Distance(currentFurthestExternal.transform.position, transform.position);
        }
        else
        {
            return 0;
        }
    }

    public void UpdateFurthestExternalInfo()
    {
        float currentDistance = 0;

        // Keeps the member at the largest distance among non-null entries. If no entry is farther
        // than 0, the previously cached member stays.
        for (int i = 0; i < externals.Count; i++)
        {
            if (externals[i] != null)
            {
                float newDistance = Vector3.Distance(externals[i].transform.position, transform.position);

                if (newDistance > currentDistance)
                {
                    currentDistance = newDistance;
                    currentFurthestExternal = externals[i];
                }
            }
        }
    }

    public void MergeWithOtherSingularity(LightSingularity p_other)
    {
        // Moves this singularity to the midpoint of the two before taking over the other's
        // members.
        Vector3 averagePosition = (p_other.transform.position + transform.position) / 2;
        transform.position = averagePosition;

        for (int i = 0; i < p_other.externals.Count; i++)
        {
            if (!externals.Contains(p_other.externals[i]))
            {
                externals.Add(p_other.externals[i]);
            }
        }

        // Members are repointed to this singularity before the other's list is cleared, because
        // ChangeExternalsSingularity walks that list.
        p_other.ChangeExternalsSingularity(this);
        p_other.externals.Clear();
        lightManager.RemoveLightSingularity(p_other);

        // Range is 6 plus the cached furthest distance plus the member count. For example, a
        // member 4 away with 3 members gives 13, capped at maxRange.
        UpdateLightRangeToProper(6);
        UpdateLightIntensity(1.5f);
    }

    public void RemoveNullExternalsCheck()
    {
        // Walks backwards so that RemoveAt does not shift entries that are still to be checked.
        for (int i = externals.Count - 1; i >= 0; i--)
        {
            if(externals[i] == null)
            {
                externals.RemoveAt(i);
            }
        }

        if(externals.Count <= 0)
        {
            lightManager.RemoveLightSingularity(this);
        }
    }

    public void UpdateLightIntensity(float p_baseIntensity)
    {
        // Intensity is the base plus member count divided by the manager's divisor, capped at
        // maxIntensity. For example, 1.5 with 4 members and a divisor of 2 gives 3.5.
        float newIntensity = p_baseIntensity + (GetExternals().Count / lightManager.lightIntensityDividedByAmountMultiplier);

        if (newIntensity > maxIntensity)
        {
            newIntensity = maxIntensity;
        }

        currentIntensity = newIntensity;
        LightComponent.intensity = newIntensity;
    }

    public void UpdateLightRangeToProper(float p_baseLightRange)
    {
        SetLightRange(p_baseLightRange + GetDistanceToFurthestAwayExternal() + (GetExternals().Count));
    }

    public void ChangeExternalsSingularity(LightSingularity p_new)
    {
        for (int i = 0; i < externals.Count; i++)
        {
            externals[i].SetAsPartOfSingularity(true, p_new);
        }
    }

    public void AverageOutSingularityPosition()
    {
        Vector3 averagePos = Vector3.zero;

        // Sums the offset positions of the members and divides by the list size, which places the
        // shared light at their average.
        for (int i = 0; i < externals.Count; i++)
        {
            if (externals[i] == null)
            {
                continue;
            }

            LightSingularityExternal externalsExternal = externals[i].GetComponent<LightSingularityExternal>();

            if (externalsExternal.lightOffsetPosition != null)
            {
                averagePos += externalsExternal.lightOffsetPosition.position;
            }
        }

        transform.position = averagePos / externals.Count;
    }

    private void OnDrawGizmos()
    {
        if (LightComponent.enabled)
        {
            Gizmos.color = new Color(255, 255, 255, 0.015f);

            Gizmos.DrawSphere(transform.position, LightComponent.range/2.5f);
        }
    }

    public void RecheckExternalConnection()
    {
        if(externals.Count >= 1)
        {
            List<GameObject> stillWithinDistance = new List<GameObject>();
            List<GameObject> outSideOfDistance = new List<GameObject>();

            for (int i = 0; i < externals.Count; i++)
            {
                // Members still in range and in view of the shared light stay. The rest are
                // detached from the singularity they point at and handed to the manager together
                // to form a new group.
                if (lightManager.AreLightsInRangeAndInView(LightComponent.transform, externals[i].lightOffsetPosition, lightManager.singularityMergeRange))
                {
                    stillWithinDistance.Add(externals[i].gameObject);
                }
                else
                {
                    outSideOfDistance.Add(externals[i].gameObject);
                }
            }

            for (int i = 0; i < outSideOfDistance.Count; i++)
            {
                var external = outSideOfDistance[i].GetComponent<LightSingularityExternal>();
                external.MorphedLightSingularity.RemoveExternalFromList(external);
                external.MorphedLightSingularity = null;
            }

            lightManager.CreateNewSingularityFromMultiple(outSideOfDistance.ToArray());
        }
    }
}
