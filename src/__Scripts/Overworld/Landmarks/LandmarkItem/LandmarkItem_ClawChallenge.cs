/*
 * Hands saving to the ClawChallenge component on the same object, and logs an error and returns
 * null when there is none.
 */
using UnityEngine;

public class LandmarkItem_ClawChallenge : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        ClawChallenge cc = GetComponent<ClawChallenge>();
        if(cc != null)
        {
            return cc.GetRGDSave();
        }
        Debug.LogError("Can't save clawchallenge, could not find ClawChallengeScript next to landmarkitem");
        return null;
    }

}
