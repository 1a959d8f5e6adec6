/*
 * Toggles linked objects on each LateUpdate that the Subregion forwards, showing each one either
 * inside or outside the subregion as configured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SubRegionComponent_ObjectEnabler : SubregionComponent
{
    [Serializable]
    private class ObjectConnection
    {
        public GameObject obj;
        public bool enableInsideRegion = true;
    }

    [SerializeField] private List<ObjectConnection> objects = new List<ObjectConnection>();

    public override void AddSubregionComponent()
    {
        GetComponent<Subregion>().subregionComponents.Add(typeof(SubRegionComponent_ObjectEnabler), this);
    }

    public override void LateUpdateSubRegionComponent(bool playerIsWithinSubregion)
    {
        // The base method does nothing.
        base.LateUpdateSubRegionComponent(playerIsWithinSubregion);

        foreach (var objectConnection in objects)
        {
            // Equivalent to enableInsideRegion == playerIsWithinSubregion: an object with
            // enableInsideRegion false is active only while the player is outside.
            bool enable = ((objectConnection.enableInsideRegion && playerIsWithinSubregion) || (objectConnection.enableInsideRegion == false && playerIsWithinSubregion == false));
            objectConnection.obj.SetActiveSafe(enable);
        }
    }
}
