using System;
using System.Collections.Generic;
using UnityEngine;

public class MeshPath : MonoBehaviour
{
    private const float PointSpacing = 1f;
    private const float SagPerMeter = 0.1f;

    private static readonly List<MeshPathConnection> connections = new List<MeshPathConnection>();

    public float maxLength = 30f;
    [SerializeField]
    private LineRenderer lineRenderer;

    [HideInInspector]
    public float currentSlack;
    [HideInInspector]
    public List<Vector3> points = new List<Vector3>();

    public static bool CreateMeshPath(MeshPathBase baseA, MeshPathBase baseB, float slack, bool replicating)
    {
        if (baseA == null || baseB == null || baseA == baseB || DoesConnectionExist(baseA, baseB))
        {
            return false;
        }

        MeshPath path = Instantiate(baseA.pathPrefab, baseA.connectPoint.position, Quaternion.identity, baseA.transform.parent);
        path.SetPath(baseA.connectPoint.position, baseB.connectPoint.position, slack);
        connections.Add(new MeshPathConnection(baseA, baseB, path));
        return true;
    }

    public static List<Vector3> CreatePointsForPath(Vector3 startPosition, Vector3 endPosition, float slack)
    {
        float distance = Vector3.Distance(startPosition, endPosition);
        int segments = Math.Max(1, Mathf.CeilToInt(distance / PointSpacing));
        List<Vector3> pathPoints = new List<Vector3>();
        for (int i = 0; i <= segments; i++)
        {
            float t = (float)i / segments;
            Vector3 point = Vector3.Lerp(startPosition, endPosition, t);
            point.y -= slack * distance * SagPerMeter * 4f * t * (1f - t);
            pathPoints.Add(point);
        }
        return pathPoints;
    }

    public static bool DoesConnectionExist(MeshPathBase baseA, MeshPathBase baseB)
    {
        return GetConnection(baseA, baseB) != null;
    }

    public static MeshPathConnection GetConnection(MeshPathBase baseA, MeshPathBase baseB)
    {
        return connections.Find(c => (c.baseA == baseA && c.baseB == baseB) || (c.baseA == baseB && c.baseB == baseA));
    }

    public static void RemoveConnections(MeshPathBase meshPathBase)
    {
        foreach (MeshPathConnection connection in connections.FindAll(c => c.baseA == meshPathBase || c.baseB == meshPathBase))
        {
            connections.Remove(connection);
            if (connection.path != null)
            {
                Destroy(connection.path.gameObject);
            }
        }
    }

    protected MeshPathConnection GetConnectionOfPath()
    {
        return connections.Find(c => c.path == this);
    }

    private void SetPath(Vector3 startPosition, Vector3 endPosition, float slack)
    {
        currentSlack = slack;
        points.Clear();
        List<Vector3> worldPoints = CreatePointsForPath(startPosition, endPosition, slack);
        foreach (Vector3 worldPoint in worldPoints)
        {
            points.Add(transform.InverseTransformPoint(worldPoint));
        }

        if (lineRenderer != null)
        {
            lineRenderer.positionCount = worldPoints.Count;
            lineRenderer.SetPositions(worldPoints.ToArray());
        }

        BoxCollider pathCollider = GetComponent<BoxCollider>();
        if (pathCollider != null)
        {
            Bounds bounds = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 point in points)
            {
                bounds.Encapsulate(point);
            }
            pathCollider.center = bounds.center;
            pathCollider.size = bounds.size + Vector3.one * 0.2f;
        }
    }
}
