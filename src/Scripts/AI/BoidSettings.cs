using UnityEngine;

[CreateAssetMenu]
public class BoidSettings : ScriptableObject
{
    public float rotationSpeed = 5f;
    public bool lerpRotation = true;
    public float targetWeight = 1f;

    [Header("Collisions")]
    public LayerMask obstacleMask;
    public float boundsRadius = 0.27f;
    public float avoidCollisionWeight = 10f;
    public float collisionAvoidDst = 5f;
    public float rayOffset;
    public float avoidSurfaceDistance = 1f;
    public float surfaceHeightLevel = -1f;
}
