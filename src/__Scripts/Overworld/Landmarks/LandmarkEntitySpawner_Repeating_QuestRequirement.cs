/*
 * Allows a repeating spawner to spawn only while a chosen quest is done, or only while it is not
 * done, as spawnWhenSetting says. It can also kill its entity when that quest completes. The host
 * looks up the quest and subscribes to its completion before the base Start runs.
 */
using UnityEngine;

public class LandmarkEntitySpawner_Repeating_QuestRequirement : LandmarkEntitySpawner_Repeating
{
    [SerializeField]
    private QuestType questRequirement = QuestType.None;

    [SerializeField]
    private SpawnWhenSetting spawnWhenSetting;

    [SerializeField]
    private bool killSpawnedOnQuestComplete;

    private Quest quest;
    protected override void Start()
    {
        if (Dravelin_Network.IsHost)
        {
            quest = QuestProgressTracker.GetQuestByType(questRequirement);

            if (quest != null)
            {
                quest.OnQuestComplete += HandleOnQuestIsDone;
            }
            else
            {
                Debug.Log("Unable To Find quest by type" + questRequirement.ToString());
            }
        }

        base.Start();
    }




    public enum SpawnWhenSetting
    {
        QuestDone = 0,
        QuestNotDone = 1,
    }
    protected override void TryToSpawnEntity()
    {
        // When no quest was found, whether on a client or for an unknown type, this spawner never
        // spawns.
        if (quest == null)
        {
            return;
        }

        switch (spawnWhenSetting)
        {
            case SpawnWhenSetting.QuestDone:
                if (quest.isQuestComplete)
                {
                    base.TryToSpawnEntity();
                }
                break;
            case SpawnWhenSetting.QuestNotDone:
                if (!quest.isQuestComplete)
                {
                    base.TryToSpawnEntity();
                }
                break;
        }

    }
    void HandleOnQuestIsDone()
    {
        if (killSpawnedOnQuestComplete)
        {
            if (HasSpawnedEntity())
            {
                // A very large damage value kills the entity through its normal damage call.
                spawnedEntityBehaviour.networkEntity.Damage(999999f, Vector3.zero, Vector3.zero, EntityType.None, null);
            }
        }
    }
}
