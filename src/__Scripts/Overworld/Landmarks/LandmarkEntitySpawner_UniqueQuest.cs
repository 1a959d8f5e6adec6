/*
 * Refuses to spawn once the chosen quest is finished and logs the reason only in the editor;
 * otherwise it spawns like the base spawner.
 */
using UnityEngine;

public class LandmarkEntitySpawner_UniqueQuest : LandmarkEntitySpawner
{
    [SerializeField]
    private QuestType questType = QuestType.None;

    protected override AI_NetworkBehaviour CreateEntity()
    {
        if (QuestProgressTracker.HasFinishedQuest(questType))
        {
            if (Application.isEditor)
            {
                Debug.Log("Can't spawn " + entityType + " because " + questType + " quest is completed");
            }
            return null;
        }

        return base.CreateEntity();
    }
}
