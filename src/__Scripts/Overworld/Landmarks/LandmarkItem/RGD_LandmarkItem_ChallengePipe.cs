using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_ChallengePipe : RGD_LandmarkItem
{
    public RGD_RotationComponent rgdRotation;

    public RGD_LandmarkItem_ChallengePipe(RGDType type, RGDSortingOrder sortingOrder, LandmarkItem_ChallengePipe landmarkItem) : base(type, sortingOrder, landmarkItem)
    {
        rgdRotation = new RGD_RotationComponent(landmarkItem.challengePipe.rotationComponent);
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        rgdRotation?.RestoreRotational((landmarkItem as LandmarkItem_ChallengePipe).challengePipe.rotationComponent);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Rotation", rgdRotation);
    }

    public RGD_LandmarkItem_ChallengePipe(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "Rotation")
            {
                rgdRotation = Helper.ObjToValue<RGD_RotationComponent>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        rgdRotation = null;
    }
}
