using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkSpawner : SerializableBehaviour
{
    public uint spawnerIndex;
    public RGD_AI_NetworkBehaviour spawnedEntityData;

    public RGD_LandmarkSpawner(LandmarkEntitySpawner spawner)
    {
        spawnerIndex = spawner.spawnerIndex;

        AI_NetworkBehaviour entity = spawner.spawnedEntityBehaviour;
        if (entity != null && !entity.networkEntity.IsDead)
        {
            spawnedEntityData = entity.Create_SaveData();
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("SpawnerIndex", spawnerIndex);
        info.AddValue("SpawnedEntityData", spawnedEntityData);
    }

    public RGD_LandmarkSpawner(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name)
            {
                case "SpawnerIndex":
                    spawnerIndex = Helper.ObjToValue<uint>(entry.Value);
                    break;
                case "SpawnedEntityData":
                    spawnedEntityData = Helper.ObjToValue<RGD_AI_NetworkBehaviour>(entry.Value);
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        spawnerIndex = 0;
        spawnedEntityData = null;
    }
}
