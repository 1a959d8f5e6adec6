using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_WaterLoggedHatch : RGD_LandmarkItem_QuestEvent
{
    public RGD_LandmarkItem_WaterLoggedHatch(LandmarkItem_Quest landmarkItem, LandmarkItem_WaterLoggedHatch hatch) : base(landmarkItem)
    {
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        base.RestoreItem(landmarkItem);

        if (objectStateIndex > 0)
        {
            LandmarkItem_WaterLoggedHatch hatch = landmarkItem as LandmarkItem_WaterLoggedHatch;
            hatch.StartFilling();
            hatch.HideLadderClimbColliderViaPosition();
            hatch.HardStopEffectsViaRestore();
        }
    }

    public RGD_LandmarkItem_WaterLoggedHatch(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
    }
}
