using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class RGD_Landmark : RGD
{
    public uint uniqueLandmarkIndex;
    public bool isSpawned;
    public SerializableVector3 position;
    public float yRotation;
    public RGD_LandmarkItem[] landmarkItems;
    public RGD_LandmarkSpawner[] spawners;

    public RGD_Landmark(Landmark landmark) : base(RGDType.Landmark, RGDSortingOrder.Pickups)
    {
        landmark.Initialize();

        uniqueLandmarkIndex = landmark.uniqueLandmarkIndex;
        isSpawned = landmark.isSpawned;
        position = new SerializableVector3(landmark.transform.position);
        yRotation = landmark.transform.eulerAngles.y;

        List<RGD_LandmarkItem> rgdItems = new List<RGD_LandmarkItem>();
        if (landmark.landmarkItems != null)
        {
            foreach (LandmarkItem item in landmark.landmarkItems)
            {
                RGD_LandmarkItem rgdItem = item != null ? item.GetSave() : null;
                if (rgdItem != null)
                {
                    rgdItems.Add(rgdItem);
                }
            }
        }
        landmarkItems = rgdItems.ToArray();

        List<RGD_LandmarkSpawner> rgdSpawners = new List<RGD_LandmarkSpawner>();
        if (isSpawned && landmark.spawners != null)
        {
            foreach (LandmarkEntitySpawner spawner in landmark.spawners)
            {
                rgdSpawners.Add(new RGD_LandmarkSpawner(spawner));
            }
        }
        spawners = rgdSpawners.ToArray();
    }

    public void RestoreLandmark(Landmark landmark, bool isHost)
    {
        landmark.Initialize();

        ChunkManager chunkManager = ComponentManager<ChunkManager>.Value;
        if (isSpawned)
        {
            chunkManager.PlaceLandmark(landmark, position.Value, yRotation);
        }
        else if (landmark.isSpawned)
        {
            chunkManager.RemoveLandmark(landmark);
        }

        foreach (RGD_LandmarkItem rgdItem in landmarkItems)
        {
            LandmarkItem item = Array.Find(landmark.landmarkItems ?? new LandmarkItem[0], i => Vector3.Distance(i.localLandmarkPosition, rgdItem.localPosition.Value) <= 0.01f);
            if (item != null)
            {
                rgdItem.RestoreLandmarkItem(item);
            }
        }

        if (isHost && landmark.spawners != null)
        {
            foreach (RGD_LandmarkSpawner rgdSpawner in spawners)
            {
                LandmarkEntitySpawner spawner = Array.Find(landmark.spawners, s => s.spawnerIndex == rgdSpawner.spawnerIndex);
                if (spawner != null)
                {
                    spawner.Restore(rgdSpawner);
                }
            }
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("UniqueLandmarkIndex", uniqueLandmarkIndex);
        info.AddValue("IsSpawned", isSpawned);
        info.AddValue("Position", position);
        info.AddValue("YRotation", yRotation);
        info.AddValue("LandmarkItems", landmarkItems);
        info.AddValue("Spawners", spawners);
    }

    public RGD_Landmark(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "UniqueLandmarkIndex":
                    uniqueLandmarkIndex = Helper.ObjToValue<uint>(entry.Value);
                    break;
                case "IsSpawned":
                    isSpawned = Helper.ObjToValue<bool>(entry.Value);
                    break;
                case "Position":
                    position = Helper.ObjToValue<SerializableVector3>(entry.Value);
                    break;
                case "YRotation":
                    yRotation = Helper.ObjToValue<float>(entry.Value);
                    break;
                case "LandmarkItems":
                    landmarkItems = Helper.ObjToValue<RGD_LandmarkItem[]>(entry.Value);
                    break;
                case "Spawners":
                    spawners = Helper.ObjToValue<RGD_LandmarkSpawner[]>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        uniqueLandmarkIndex = 0;
        isSpawned = false;
        position = new SerializableVector3();
        yRotation = 0f;
        landmarkItems = new RGD_LandmarkItem[0];
        spawners = new RGD_LandmarkSpawner[0];
    }
}
