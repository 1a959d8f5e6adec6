/*
 * Settings asset for the reflective laser: layer masks for what the beam hits, bounces off,
 * interacts with and damages, plus segment length, bounce limit, hit point offset, reflection mode
 * and damage values.
 */
using UnityEngine;

/// <summary>
/// Data for the ReflectiveRaycast
/// </summary>
[CreateAssetMenu(fileName = "SO_Data_ReflectiveRaycast", menuName = "Raft/Linecast/ReflectiveRayCastData")]
public class SO_Data_ReflectiveRaycast : ScriptableObject
{
    public LayerMask layer_Hit;
    public LayerMask layer_Bounce;
    public LayerMask layer_Interact;
    public LayerMask layer_dealDamage;

    public bool isActiveDefault;
    public bool shouldInteract;
    public bool storeHits;

    public float raySegmentMaxLength = 15f;

    public int maxBounces = 10;

    /// <summary>
    /// Added along the ray direction at each hit, so a negative value pulls the point back toward
    /// the ray's origin.
    /// </summary>
    public float hitPointOffset = -0.05f;

    public ReflectionMode reflectionMode = ReflectionMode.REFLECT;

    public bool dealsDamage = true;
    public float dealDamageCooldown = 1f;
    public int damage = 3;

    public enum ReflectionMode
    {
        OBJECTNORMAL, REFLECT
    }
}
