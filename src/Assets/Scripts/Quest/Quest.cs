using System;

[Serializable]
public class Quest
{
    public QuestType questType;
    public bool isQuestComplete;
    public Action OnQuestComplete;

    public Quest(QuestType questType)
    {
        this.questType = questType;
    }

    public void CompleteQuest()
    {
        if (isQuestComplete)
        {
            return;
        }

        isQuestComplete = true;
        OnQuestComplete?.Invoke();
    }
}
