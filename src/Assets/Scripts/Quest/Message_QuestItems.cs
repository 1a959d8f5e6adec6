using System;
using System.Linq;

[Serializable]
public class Message_QuestItems : Message_NetworkBehaviour_ID
{
    public int[] itemTypes;
    public int[] itemCounts;
    public bool addItemToInventory;

    public QuestItemType[] QuestItemTypes => itemTypes.Select(t => (QuestItemType)t).ToArray();

    public Message_QuestItems(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, QuestItem[] questItems) : base(type, behaviour, networkID_ObjectIndex)
    {
        itemTypes = questItems.Select(q => (int)q.SOQuestItem.questItemType).ToArray();
        itemCounts = questItems.Select(q => q.itemCount).ToArray();
    }
}
