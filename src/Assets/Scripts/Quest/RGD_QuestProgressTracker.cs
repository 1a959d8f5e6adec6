using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_QuestProgressTracker : RGD
{
    public QuestType[] finishedQuests;

    public RGD_QuestProgressTracker(QuestType[] finishedQuests) : base(RGDType.QuestProgressTracker, RGDSortingOrder.NetworkBehaviour)
    {
        this.finishedQuests = finishedQuests;
    }

    public void RestoreQuestProgress(QuestProgressTracker tracker)
    {
        tracker.RestoreFinishedQuests(finishedQuests);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("FinishedQuests", finishedQuests);
    }

    public RGD_QuestProgressTracker(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "FinishedQuests")
            {
                finishedQuests = Helper.ObjToValue<QuestType[]>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        finishedQuests = new QuestType[0];
    }
}
