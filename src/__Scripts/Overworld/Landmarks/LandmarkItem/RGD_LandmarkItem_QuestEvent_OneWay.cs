using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_QuestEvent_OneWay : RGD_LandmarkItem_QuestEvent
{
    public RGD_LandmarkItem_QuestEvent_OneWay(LandmarkItem_Quest_OneWay landmarkItem) : base(landmarkItem)
    {
    }

    protected override QuestEventBase GetQuestEvent(LandmarkItem landmarkItem)
    {
        return (landmarkItem as LandmarkItem_Quest_OneWay).oneWayInteractableComponent;
    }

    public RGD_LandmarkItem_QuestEvent_OneWay(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
    }
}
