using System;

[Serializable]
public class Message_QuestProgress : Message_NetworkBehaviour_ID
{
    public int questType;

    public QuestType QuestType => (QuestType)questType;

    public Message_QuestProgress(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, QuestType questType) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.questType = (int)questType;
    }
}
