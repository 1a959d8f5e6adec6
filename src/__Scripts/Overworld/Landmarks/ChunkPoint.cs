using UnityEngine;

public class ChunkPoint
{
    public ChunkSpawnRule rule;
    public Vector3 worldPosition;
    public Landmark landmark;

    public ChunkPoint(ChunkSpawnRule rule, Vector3 worldPosition)
    {
        this.rule = rule;
        this.worldPosition = worldPosition;
    }
}
