/*
 * Keeps one shared static list of unstuck destination transforms and finds the one nearest to a
 * position. Unstuck_Point adds and removes itself on enable and disable; adding a point already in
 * the list or removing one that is absent returns false and changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Unstuck_PointManager : MonoBehaviour
{
    /// <summary>
    /// Static, so every point and every caller share this one list.
    /// </summary>
    public static List<Transform> viableUnstuckPoints = new List<Transform>();

    public static Vector3 GetClosestUnstuckPoint(Vector3 fromPoint)
    {
        float shortestDistance = Mathf.Infinity;
        // With no points registered, the input position itself is returned;
        // Unstuck_Tracker.ShouldTPToRaft uses that equality to choose the raft path.
        Vector3 closestPoint = fromPoint;

        foreach(Transform point in viableUnstuckPoints)
        {
            float distToFromPoint = Vector3.Distance(fromPoint, point.position);
            // Strict less-than keeps the first point found when two are equally close.
            if (distToFromPoint < shortestDistance)
            {
                closestPoint = point.position;
                shortestDistance = distToFromPoint;
            }
        }

        return closestPoint;
    }

    public static bool RemovePointFromList(Transform point)
    {
        if (viableUnstuckPoints.Contains(point))
        {
            viableUnstuckPoints.Remove(point);
            return true;
        }

        return false;
    }

    public static bool AddPointToList(Transform point)
    {
        if (!viableUnstuckPoints.Contains(point))
        {
            viableUnstuckPoints.Add(point);
            return true;
        }

        return false;
    }
}
