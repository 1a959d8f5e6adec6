/*
 * Saves this item as a quest event record; the one-way and hatch items extend this class.
 */
using UnityEngine;

public class LandmarkItem_Quest : LandmarkItem
{
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_QuestEvent(this);
    }
}
