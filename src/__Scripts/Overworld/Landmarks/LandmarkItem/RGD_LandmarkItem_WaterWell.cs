using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_WaterWell : RGD_LandmarkItem
{
    public float fillAmount;

    public RGD_LandmarkItem_WaterWell(LandmarkItemWaterWell landmarkItem, Landmark_WaterWell waterWell) : base(landmarkItem)
    {
        fillAmount = waterWell.fillCounter.CurrentAmount;
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        (landmarkItem as LandmarkItemWaterWell).waterWell.fillCounter.CurrentAmount = fillAmount;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("FillAmount", fillAmount);
    }

    public RGD_LandmarkItem_WaterWell(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "FillAmount")
            {
                fillAmount = Helper.ObjToValue<float>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        fillAmount = 0f;
    }
}
