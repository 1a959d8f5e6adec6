/*
 * Saves a one-way quest item, which holds its interactable component, as a one-way quest event
 * record.
 */
using UnityEngine;

public class LandmarkItem_Quest_OneWay : LandmarkItem_Quest
{
    public QuestInteractable_OneWay oneWayInteractableComponent;

    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_QuestEvent_OneWay(this);
    }
}
