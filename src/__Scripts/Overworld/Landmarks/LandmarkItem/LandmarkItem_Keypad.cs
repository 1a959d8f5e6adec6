/*
 * Saves as a keypad record built from the first LandmarkItem on this object.
 */
using UnityEngine;

public class LandmarkItem_Keypad : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_Keypad(GetComponent<LandmarkItem>());
    }
}
