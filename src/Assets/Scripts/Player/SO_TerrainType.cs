using UnityEngine;

public class SO_TerrainType : ScriptableObject
{
    public int terrainWalkSoundID;
    [Range(0f, 1f)]
    public float movementDeduction;
    public float slipperynessMagnitude = 1f;
    public float maxExternalVelocity = 5f;
    public float externalVelocityGroundedDamping = 1f;
}
