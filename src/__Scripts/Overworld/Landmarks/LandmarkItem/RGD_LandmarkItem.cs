using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem : RGD
{
    public SerializableVector3 localPosition;
    public uint objectIndex;
    public bool isActive;

    public RGD_LandmarkItem(LandmarkItem landmarkItem) : this(RGDType.LandmarkItem, RGDSortingOrder.Pickups, landmarkItem)
    {
    }

    public RGD_LandmarkItem(RGDType type, RGDSortingOrder sortingOrder, LandmarkItem landmarkItem) : base(type, sortingOrder)
    {
        localPosition = new SerializableVector3(landmarkItem.localLandmarkPosition);
        objectIndex = landmarkItem.connectedBehaviourID != null ? landmarkItem.connectedBehaviourID.ObjectIndex : 0;
        isActive = landmarkItem.gameObject.activeSelf;
    }

    public void RestoreLandmarkItem(LandmarkItem landmarkItem)
    {
        if (landmarkItem.connectedBehaviourID != null)
        {
            landmarkItem.AssignIndexAndTrack(objectIndex);
        }

        landmarkItem.gameObject.SetActiveSafe(isActive);
        RestoreItem(landmarkItem);
    }

    protected virtual void RestoreItem(LandmarkItem landmarkItem)
    {
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("LocalPosition", localPosition);
        info.AddValue("ObjectIndex", objectIndex);
        info.AddValue("IsActive", isActive);
    }

    public RGD_LandmarkItem(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "LocalPosition":
                    localPosition = Helper.ObjToValue<SerializableVector3>(entry.Value);
                    break;
                case "ObjectIndex":
                    objectIndex = Helper.ObjToValue<uint>(entry.Value);
                    break;
                case "IsActive":
                    isActive = Helper.ObjToValue<bool>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        localPosition = null;
        objectIndex = 0;
        isActive = true;
    }
}
