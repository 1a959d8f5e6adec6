/*
 * Tests whether a world point lies inside a zone whose shape is picked by boundsType (sphere,
 * cylinder, hemisphere, box or a referenced collider), and gives points at the zone's middle and
 * top. The shape comes from this GameObject's transform: position is the base point, scale x is
 * the radius for round shapes and scale y the height. Awake copies scale x into minDistance once,
 * so round containment tests use the radius captured at startup, while height and box tests read
 * the live scale. GetNormalizedDistanceToPoint returns only 1 for inside and 0 for outside, never
 * a value in between.
 */
using UnityEngine;

public class AreaZone : MonoBehaviour
{
    [SerializeField] private Color gizmoColor;
    [SerializeField] private EnvironmentProbeBoundsType boundsType;
    [SerializeField] private Collider collider;

    /// <summary>
    /// Radius for sphere, cylinder and hemisphere tests and the sphere's top point; stays 1 for box
    /// and collider zones.
    /// </summary>
    private float minDistance = 1;

    public Vector3 BoxCenterWorld
    {
        get
        {
            // Treats transform.position as a corner and adds half the scale along each local axis;
            // with position (0,0,0), no rotation and scale (2,4,6) this gives (1,2,3).
            return transform.position + transform.up * (transform.localScale.y / 2) + transform.right * (transform.localScale.x / 2) + transform.forward * (transform.localScale.z / 2);
        }
    }

    private void Awake()
    {
        // For Spheres: x scale will be the minDistance for checking
        if (boundsType == EnvironmentProbeBoundsType.Sphere || boundsType == EnvironmentProbeBoundsType.Cylinder || boundsType == EnvironmentProbeBoundsType.Hemisphere)
        {
            // Read once, so changing the scale after Awake does not change the radius.
            minDistance = transform.localScale.x;
        }
    }

    public float GetNormalizedDistanceToPoint(Vector3 point)
    {
        switch (boundsType)
        {
            // Spheres
            case EnvironmentProbeBoundsType.Sphere:

                // Inclusive: a point exactly minDistance away counts as inside.
                if (Vector3.Distance(transform.position, point) <= minDistance)
                {
                    return 1;
                }
                return 0;

            case EnvironmentProbeBoundsType.Cylinder:

                // Height is measured on world y from the base, not along transform.up; with base y
                // 2 and scale y 3, a point at y 4 has difference 2 and passes, one at y 5.5 fails.
                float upDifference = point.y - transform.position.y;
                if (upDifference < 0 || upDifference > transform.localScale.y)
                {
                    return 0;
                }

                // Radial test goes through DistanceXZ against minDistance, inclusive.
                if (transform.position.DistanceXZ(point) <= minDistance)
                {
                    return 1;
                }
                return 0;

            case EnvironmentProbeBoundsType.Box:

                // Delegates to Helper.IsPointInOABB with the transform and half-extents of 0.5 per
                // axis.
                if (Helper.IsPointInOABB(point, transform, Vector3.one / 2))
                {
                    return 1;
                }
                return 0;

            case EnvironmentProbeBoundsType.Collider:

                // Containment comes entirely from Helper.IsPointInCollider with the serialized
                // collider.
                if (Helper.IsPointInCollider(point, collider))
                {
                    return 1;
                }
                return 0;

            case EnvironmentProbeBoundsType.Hemisphere:

                // Same vertical slab as the cylinder, then a full 3D distance, so points below the
                // base are rejected even if within the radius.
                upDifference = point.y - transform.position.y;
                if (upDifference < 0 || upDifference > transform.localScale.y)
                {
                    return 0;
                }

                if (Vector3.Distance(transform.position, point) <= minDistance)
                {
                    return 1;
                }
                return 0;
        }

        // Reached only by enum values with no case above.
        return 0;
    }

    public Vector3 GetCenterOfArea()
    {
        switch (boundsType)
        {
            case EnvironmentProbeBoundsType.Sphere:
            case EnvironmentProbeBoundsType.Hemisphere:
                return transform.position;

            case EnvironmentProbeBoundsType.Cylinder:
                // Halfway up the height along the transform's up axis.
                return transform.position + transform.up * (transform.localScale.y / 2);

            case EnvironmentProbeBoundsType.Box:
                // Same corner-plus-half-scale sum as BoxCenterWorld.
                return transform.position + transform.up * (transform.localScale.y / 2) + transform.right * (transform.localScale.x / 2) + transform.forward * (transform.localScale.z / 2);

            case EnvironmentProbeBoundsType.Collider:
                // Without a collider the transform position is used instead of bounds.
                if (collider == null)
                {
                    return transform.position;
                }

                return collider.bounds.center;

        }

        return transform.position;
    }

    /// <summary>
    /// Hemisphere has no case here and falls through to transform.position; the collider shape
    /// returns the bounds centre, as in GetCenterOfArea.
    /// </summary>
    public Vector3 GetTopCenterOfArea()
    {
        switch (boundsType)
        {
            case EnvironmentProbeBoundsType.Sphere:
                // Sphere top is one radius above the centre along transform.up.
                return transform.position + transform.up * minDistance;

            case EnvironmentProbeBoundsType.Cylinder:
                return transform.position + transform.up * (transform.localScale.y);

            case EnvironmentProbeBoundsType.Box:
                // Full height upward, but only half width and depth, giving the centre of the
                // box's top face.
                return transform.position + transform.up * (transform.localScale.y) + transform.right * (transform.localScale.x / 2) + transform.forward * (transform.localScale.z / 2);

            case EnvironmentProbeBoundsType.Collider:
                if (collider == null)
                {
                    return transform.position;
                }

                return collider.bounds.center;

        }

        return transform.position;
    }

    private bool IsBoundsTypeCollider()
    {
        return boundsType == EnvironmentProbeBoundsType.Collider;
    }
}
