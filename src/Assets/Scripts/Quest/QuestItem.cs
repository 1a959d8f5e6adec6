using System;

[Serializable]
public class QuestItem
{
    public SO_QuestItem SOQuestItem;
    public int itemCount;

    public QuestItem(SO_QuestItem soQuestItem, int itemCount)
    {
        SOQuestItem = soQuestItem;
        this.itemCount = itemCount;
    }
}
