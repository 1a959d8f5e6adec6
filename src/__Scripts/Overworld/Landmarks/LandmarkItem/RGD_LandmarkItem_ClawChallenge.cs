using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_ClawChallenge : RGD_LandmarkItem
{
    public float clawLocalX;
    public float clawLocalZ;
    public bool[] prizesWon;

    public RGD_LandmarkItem_ClawChallenge(LandmarkItem landmarkItem, float clawLocalX, float clawLocalZ, bool[] prizesWon) : base(landmarkItem)
    {
        this.clawLocalX = clawLocalX;
        this.clawLocalZ = clawLocalZ;
        this.prizesWon = (bool[])prizesWon.Clone();
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        landmarkItem.GetComponent<ClawChallenge>().RestoreRGDSave(this);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("ClawLocalX", clawLocalX);
        info.AddValue("ClawLocalZ", clawLocalZ);
        info.AddValue("PrizesWon", prizesWon);
    }

    public RGD_LandmarkItem_ClawChallenge(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "ClawLocalX":
                    clawLocalX = Helper.ObjToValue<float>(entry.Value);
                    break;
                case "ClawLocalZ":
                    clawLocalZ = Helper.ObjToValue<float>(entry.Value);
                    break;
                case "PrizesWon":
                    prizesWon = Helper.ObjToValue<bool[]>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        prizesWon = new bool[0];
    }
}
