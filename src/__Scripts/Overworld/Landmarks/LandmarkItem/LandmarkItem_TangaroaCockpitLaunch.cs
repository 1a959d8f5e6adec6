/*
 * Hands saving to the TangaroaCockpitLaunch component on the same object, and logs an error and
 * returns null when none is there.
 */
using UnityEngine;

public class LandmarkItem_TangaroaCockpitLaunch : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        TangaroaCockpitLaunch cockpitLaunch = GetComponent<TangaroaCockpitLaunch>();
        if (cockpitLaunch != null)
        {
            return cockpitLaunch.GetRGDSave();
        }
        Debug.LogError("Can't save tangaroa cockpit, could not find TangaroaCockpitLaunch.cs next to landmarkitem");
        return null;
    }
}
