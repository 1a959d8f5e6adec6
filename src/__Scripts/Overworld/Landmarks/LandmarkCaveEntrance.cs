/*
 * Lets objects pass through a landmark's terrain at a cave mouth by ignoring collisions between
 * the terrain collider and whatever enters this trigger. The collisions are restored when the
 * object exits. It also toggles a child NavMeshLink off and on five seconds after this component
 * is enabled.
 */
using UnityEngine;
using UnityEngine.AI;

public class LandmarkCaveEntrance : MonoBehaviour
{
    [SerializeField]
    TerrainCollider terrainCollider;
    NavMeshLink navmeshLink;
    private void OnValidate()
    {
        // In the editor, an unassigned collider is filled from the parent landmark's first
        // TerrainCollider, inactive children included.
        if (terrainCollider == null)
        {
            Landmark parentLandmark = GetComponentInParent<Landmark>();
            if (parentLandmark != null)
            {
                terrainCollider = parentLandmark.GetComponentInChildren<TerrainCollider>(true);
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        Physics.IgnoreCollision(terrainCollider, other, true);
    }
    void OnTriggerExit(Collider other)
    {
        Physics.IgnoreCollision(terrainCollider, other, false);
    }

    private void OnEnable()
    {
        if (navmeshLink == null)
        {
            navmeshLink = GetComponentInChildren<NavMeshLink>();
        }
        if (navmeshLink != null)
        {
            Invoke("FixLink", 5f);
        }
    }

    void FixLink()
    {
        navmeshLink.enabled = false;
        navmeshLink.enabled = true;
    }

    bool HasNoTerrainCollider()
    {
        return terrainCollider == null;
    }
}
