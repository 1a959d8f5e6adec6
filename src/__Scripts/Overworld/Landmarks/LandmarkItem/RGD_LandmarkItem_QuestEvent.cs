using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_QuestEvent : RGD_LandmarkItem
{
    public int objectStateIndex;

    public RGD_LandmarkItem_QuestEvent(LandmarkItem_Quest landmarkItem) : base(landmarkItem)
    {
        QuestEventBase questEvent = GetQuestEvent(landmarkItem);
        objectStateIndex = questEvent != null ? questEvent.CurrentObjectStateIndex : 0;
    }

    protected virtual QuestEventBase GetQuestEvent(LandmarkItem landmarkItem)
    {
        return landmarkItem.GetComponent<QuestEventBase>();
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        GetQuestEvent(landmarkItem)?.RestoreObjectState(objectStateIndex);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("ObjectStateIndex", objectStateIndex);
    }

    public RGD_LandmarkItem_QuestEvent(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "ObjectStateIndex")
            {
                objectStateIndex = Helper.ObjToValue<int>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        objectStateIndex = 0;
    }
}
