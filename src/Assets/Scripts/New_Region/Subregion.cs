/*
 * One area inside a region that keeps its SubregionComponents in a dictionary keyed by exact type,
 * tracks whether the player is inside, and forwards LateUpdate calls to its components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AreaZone))]
public class Subregion : MonoBehaviour
{
    public AreaZone regionArea;

    public Dictionary<Type, SubregionComponent> subregionComponents = new Dictionary<Type, SubregionComponent>();

    [HideInInspector] public bool playerIsWithinSubregion = false;

    /// <summary>
    /// Each component adds itself here; Dictionary.Add throws if two components register the same
    /// type.
    /// </summary>
    private void Awake()
    {
        // Make subregion components add themselves to our dictionary
        foreach (SubregionComponent c in GetComponents<SubregionComponent>())
            c.AddSubregionComponent();
    }

    private void OnValidate()
    {
        if (regionArea == null)
            regionArea = GetComponent<AreaZone>();
    }

    // Propegate the LateUpdate to our subregion components
    public void LateUpdateSubRegion()
    {
        foreach(SubregionComponent c in subregionComponents.Values)
        {
            if(c != null)
                c.LateUpdateSubRegionComponent(playerIsWithinSubregion);
        }
    }

    public T GetSubRegionComponent<T>()
    {
        Type type = typeof(T);
        if (subregionComponents.ContainsItems() && subregionComponents.ContainsKey(type))
        {
            // Lookup uses typeof(T) exactly, and a missing type returns default, null for class
            // types.
            return (T)(object)subregionComponents[type];
        }
        return default(T);
    }
}
