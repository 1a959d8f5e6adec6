using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_VendingMachine : RGD_LandmarkItem
{
    public int lastPurchaseButtonIndex;

    public RGD_LandmarkItem_VendingMachine(LandmarkItem_VendingMachine landmarkItem) : base(landmarkItem)
    {
        lastPurchaseButtonIndex = landmarkItem.GetComponent<VendingMachine>().LatestPurchaseButtonIndex;
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        landmarkItem.GetComponent<VendingMachine>().RestoreVendingMachine(this);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("LastPurchaseButtonIndex", lastPurchaseButtonIndex);
    }

    public RGD_LandmarkItem_VendingMachine(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "LastPurchaseButtonIndex")
            {
                lastPurchaseButtonIndex = Helper.ObjToValue<int>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        lastPurchaseButtonIndex = -1;
    }
}
