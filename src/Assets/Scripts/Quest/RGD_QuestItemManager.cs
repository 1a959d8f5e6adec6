using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_QuestItemManager : RGD
{
    public QuestItemType[] itemTypes;
    public int[] itemCounts;

    public RGD_QuestItemManager(QuestItemType[] itemTypes, int[] itemCounts) : base(RGDType.QuestItemManager, RGDSortingOrder.NetworkBehaviour)
    {
        this.itemTypes = itemTypes;
        this.itemCounts = itemCounts;
    }

    public void RestoreQuestItems(QuestItemManager questItemManager)
    {
        questItemManager.RestoreQuestItems(itemTypes, itemCounts);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("ItemTypes", itemTypes);
        info.AddValue("ItemCounts", itemCounts);
    }

    public RGD_QuestItemManager(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "ItemTypes":
                    itemTypes = Helper.ObjToValue<QuestItemType[]>(entry.Value);
                    break;
                case "ItemCounts":
                    itemCounts = Helper.ObjToValue<int[]>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        itemTypes = new QuestItemType[0];
        itemCounts = new int[0];
    }
}
