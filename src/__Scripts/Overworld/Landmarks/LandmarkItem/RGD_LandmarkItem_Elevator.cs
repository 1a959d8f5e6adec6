using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_Elevator : RGD_LandmarkItem
{
    public RGD_Elevator rgdElevator;

    public RGD_LandmarkItem_Elevator(LandmarkItem landmarkItem) : base(landmarkItem)
    {
        rgdElevator = new RGD_Elevator(landmarkItem.GetComponent<Elevator>());
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        landmarkItem.GetComponent<Elevator>().RestoreRGD(rgdElevator);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Elevator", rgdElevator);
    }

    public RGD_LandmarkItem_Elevator(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "Elevator")
            {
                rgdElevator = Helper.ObjToValue<RGD_Elevator>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        rgdElevator = null;
    }
}
