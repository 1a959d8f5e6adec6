using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChunkSpawnRule
{
    public ChunkPointType chunkPointType;
    [Range(0f, 1f)] public float spawnChancePerChunk = 0.1f;
    public float minDistanceToOtherPoints = 300f;
    public bool isFrequencyPoint;
    public List<Landmark> landmarks = new List<Landmark>();
}
