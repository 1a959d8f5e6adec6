using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_TangaroaCockpitLaunch : RGD_LandmarkItem
{
    public float TargetLocalX;
    public float TargetLocalZ;

    public RGD_LandmarkItem_TangaroaCockpitLaunch(LandmarkItem landmarkItem, float targetLocalX, float targetLocalZ) : base(landmarkItem)
    {
        TargetLocalX = targetLocalX;
        TargetLocalZ = targetLocalZ;
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        landmarkItem.GetComponent<TangaroaCockpitLaunch>().RestoreRGDSave(this);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("TargetLocalX", TargetLocalX);
        info.AddValue("TargetLocalZ", TargetLocalZ);
    }

    public RGD_LandmarkItem_TangaroaCockpitLaunch(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "TargetLocalX":
                    TargetLocalX = Helper.ObjToValue<float>(entry.Value);
                    break;
                case "TargetLocalZ":
                    TargetLocalZ = Helper.ObjToValue<float>(entry.Value);
                    break;
            }
        }
    }
}
