using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_PickupItem : RGD_LandmarkItem
{
    public RGD_LandmarkItem_PickupItem(LandmarkItem_PickupItem landmarkItem) : base(landmarkItem)
    {
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        PickupItem_Networked pickup = landmarkItem.connectedBehaviourID as PickupItem_Networked;
        if (pickup != null)
        {
            pickup.OnRestored();
        }
    }

    public RGD_LandmarkItem_PickupItem(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
    }
}
