/*
 * Groups the Subregion children of one area, registers itself with RegionManager for its lifetime,
 * and answers position queries. Awake gathers the subregions, inactive ones included, and records
 * each distinct SubregionComponent type on them so ContainsSubRegionComponentType can filter
 * regions without visiting the subregions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Region : MonoBehaviour
{
    public AreaZone regionArea;
    public Subregion[] subregions;

    private void Awake()
    {
        // Runs in Awake so subregions is filled before Start adds this region to RegionManager,
        // which reads it.
        LocateSubregions();
    }

    private void Start()
    {
        RegionManager.AddGroup(this);
    }

    private void OnDestroy()
    {
        RegionManager.RemoveGroup(this);
    }

    private void LocateSubregions()
    {
        subregions = GetComponentsInChildren<Subregion>(true);

        // Go though all sub regions to locate the subregion component
        subregionComponentTypes.Clear();
        foreach (Subregion foundSubregion in subregions)
        {
            SubregionComponent[] foundSubComponents = foundSubregion.GetComponents<SubregionComponent>();
            foreach (SubregionComponent foundComponent in foundSubComponents)
            {
                // Duplicate types across subregions are kept once.
                subregionComponentTypes.AddUniqueOnly(foundComponent.GetType());
            }
        }
    }

    [SerializeField]
    private List<Type> subregionComponentTypes = new List<Type>();
    public bool ContainsSubRegionComponentType(Type subregionComponentType)
    {
        return subregionComponentTypes.ContainsItems() && subregionComponentTypes.Contains(subregionComponentType);
    }

    public List<Subregion> GetSubregionsFromPosition(Vector3 position)
    {
        // Returns null, not an empty list, when there are no subregions or none contains the
        // point.
        if (subregions.ContainsItems())
        {
            List<Subregion> subregionsFromPosition = null;
            for (int i = 0; i < subregions.Length; i++)
            {
                if (subregions[i] != null)
                {
                    float distanceToPoint = subregions[i].regionArea.GetNormalizedDistanceToPoint(position);
                    // Only a normalized distance above zero counts, the same test RegionManager
                    // uses.
                    if (distanceToPoint > 0)
                    {
                        if (subregionsFromPosition == null) subregionsFromPosition = new List<Subregion>();
                        subregionsFromPosition.Add(subregions[i]);
                    }
                }
            }
            return subregionsFromPosition;
        }
        return null;
    }
}
