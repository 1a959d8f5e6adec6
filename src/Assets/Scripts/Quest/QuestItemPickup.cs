public class QuestItemPickup : PickupItem
{
    public QuestItem[] questYield = new QuestItem[0];

    public bool ContainsQuestItemInYield(QuestItemType questItemType)
    {
        foreach (QuestItem questItem in questYield)
        {
            if (questItem.SOQuestItem != null && questItem.SOQuestItem.questItemType == questItemType)
            {
                return true;
            }
        }

        return false;
    }
}
