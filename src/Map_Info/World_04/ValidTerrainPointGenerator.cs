/*
 * Samples a grid of downward raycasts over a rectangle around this object, keeps the hits that
 * pass the tag, slope and height filters, and hands out random subsets of them. Generate clears
 * the list, then steps x and z from the lower to the upper bound by
 * generationDistanceBetweenPoints, and RaycastTowards tests each hit. Kept points are stored in
 * this object's local space, and GetValidPoints converts them back to world space, so the points
 * follow the object if it moves. GeneratedData has no members.
 */
using System.Collections.Generic;
using UnityEngine;

public class GeneratedData
{
}

public class ValidTerrainPointGenerator : MonoBehaviour
{
    [SerializeField]
    private Vector2 generationBounds;

    public Vector2 generationBoundsOffset;

    public SO_ValidPointGeneratorSettings generatorSettings;

    /// <summary>
    /// When empty, any collider counts; otherwise the hit collider must carry this tag.
    /// </summary>
    public string requiredHitTag = string.Empty;

    [SerializeField]
    private List<Vector3> validPoints = new List<Vector3>();

    #region Methods

    public void GeneratePoints()
    {
        Generate(generatorSettings);
    }

    public void ClearAllPoints()
    {
        validPoints.Clear();
    }

    public List<Vector3> GetValidPoints(int numberOfPoints)
    {
        if (validPoints.ContainsItems())
        {
            List<int> randomIndexes = ArrayRandomizer.GenerateRandom(numberOfPoints, 0, validPoints.Count);

            List<Vector3> toReturn = new List<Vector3>();
            for (int i = 0; i < randomIndexes.Count; i++)
            {
                toReturn.Add(transform.TransformPoint(validPoints[randomIndexes[i]]));
            }

            return toReturn;
        }

        // Returns null rather than an empty list when nothing has been generated, so callers must
        // check for it.
        return null;
    }

    private void Generate(SO_ValidPointGeneratorSettings settings)
    {
        validPoints.Clear();

        Vector3 centerPoint = transform.position + new Vector3(generationBoundsOffset.x, 0, generationBoundsOffset.y);
        // Bounds are truncated to ints and the upper edge is excluded, e.g. center x 10.7 with
        // width 5 gives lowerX (int)8.2 = 8 and upperX (int)13.2 = 13, so x runs from 8 up to 12.
        int lowerX = (int)(centerPoint.x - generationBounds.x / 2);
        int lowerZ = (int)(centerPoint.z - generationBounds.y / 2);
        int upperX = (int)(centerPoint.x + generationBounds.x / 2);
        int upperZ = (int)(centerPoint.z + generationBounds.y / 2);

        // generationDistanceBetweenPoints must be positive, or x never reaches upperX.
        for (int x = lowerX; x < upperX; x += settings.generationDistanceBetweenPoints)
        {
            for (int z = lowerZ; z < upperZ; z += settings.generationDistanceBetweenPoints)
            {
                Debug.DrawRay(new Vector3(x, 999, z), Vector3.down * Mathf.Infinity, Color.red, 4f);
                // Rays always start at y 999, whatever this object's height, so only surfaces
                // below that height are sampled.
                RaycastTowards(new Vector3(x, 999, z), settings);
            }
        }
    }

    private void RaycastTowards(Vector3 from, SO_ValidPointGeneratorSettings settings)
    {

        RaycastHit hit;
        // Trigger colliders are ignored, and only layers in settings.layerMask can be hit.
        bool hasHit = Physics.Raycast(new Ray(from, Vector3.down), out hit, Mathf.Infinity, settings.layerMask, QueryTriggerInteraction.Ignore);
        
        if (hasHit)
        {
            bool hasRequiredHitTag = true;
            if (!string.IsNullOrEmpty(requiredHitTag) && hit.collider.CompareTag(requiredHitTag) == false)
                hasRequiredHitTag = false;

            bool hitsNormalViable = CheckPointNormalViability(hit, settings);
            bool isWithinHeightViability = CheckPointHeightViability(hit.point, settings);

            if (hasRequiredHitTag && hitsNormalViable && isWithinHeightViability)
            {
                // Stored relative to this transform; GetValidPoints applies TransformPoint to turn
                // it back into a world position.
                validPoints.Add(transform.InverseTransformPoint(hit.point));
            }
        }
    }

    private bool CheckPointHeightViability(Vector3 point, SO_ValidPointGeneratorSettings parameters)
    {
        // Both limits are exclusive, so a hit exactly at minPointY or maxPointY is rejected.
        if (point.y > parameters.minPointY && point.y < parameters.maxPointY)
            return true;

        return false;
    }

    private bool CheckPointNormalViability(RaycastHit hit, SO_ValidPointGeneratorSettings settings)
    {
        // The normal's y is the cosine of the slope, 1 on flat ground and 0 on a wall, and the min
        // and max settings are compared with this value, not with an angle; e.g. a range of 0.7 to
        // 1.0 keeps slopes under about 45 degrees but also rejects perfectly flat ground, since
        // both limits are exclusive.
        float normalizeY = hit.normal.normalized.y;

        if (normalizeY > settings.minNormalAngle && normalizeY < settings.maxNormalAngle)
            return true;

        return false;
    }

    #endregion
}
