/*
 * Saves as an elevator record built from the first LandmarkItem on this object.
 */
using UnityEngine;

public class LandmarkItem_Elevator : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_Elevator(GetComponent<LandmarkItem>());
    }
}
