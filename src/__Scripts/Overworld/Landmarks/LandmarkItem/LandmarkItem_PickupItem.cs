/*
 * Saves this landmark item through a pickup item save record.
 */
using UnityEngine;

public class LandmarkItem_PickupItem : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_PickupItem(this);
    }
}
