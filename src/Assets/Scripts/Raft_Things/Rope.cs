using UnityEngine;

public class Rope : MonoBehaviour
{
    public bool autoTileMaterial;

    [SerializeField]
    private LineRenderer lineRenderer;

    [SerializeField]
    private float tileLength = 1f;

    private Transform[] targets = new Transform[2];
    private Vector3[] points = new Vector3[2];
    private bool[] localPoints = new bool[2];
    private MaterialPropertyBlock propertyBlock;

    private void Awake()
    {
        lineRenderer.positionCount = 2;
    }

    private void LateUpdate()
    {
        Refresh();
    }

    public void SetPosition(int index, Transform target)
    {
        SetPosition(index, target, Vector3.zero);
    }

    public void SetPosition(int index, Transform target, Vector3 localPoint)
    {
        targets[index] = target;
        points[index] = localPoint;
        localPoints[index] = true;
        Refresh();
    }

    public void SetPosition(int index, Vector3 position, bool localSpace)
    {
        targets[index] = null;
        points[index] = position;
        localPoints[index] = localSpace;
        Refresh();
    }

    public void ResetParent()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i] != null)
            {
                points[i] = targets[i].TransformPoint(points[i]);
                localPoints[i] = false;
                targets[i] = null;
            }
        }
    }

    private Vector3 GetWorldPoint(int index)
    {
        if (targets[index] != null)
        {
            return targets[index].TransformPoint(points[index]);
        }
        return localPoints[index] ? base.transform.TransformPoint(points[index]) : points[index];
    }

    private void Refresh()
    {
        Vector3 start = GetWorldPoint(0);
        Vector3 end = GetWorldPoint(1);
        lineRenderer.SetPosition(0, start);
        lineRenderer.SetPosition(1, end);
        if (autoTileMaterial)
        {
            if (propertyBlock == null)
            {
                propertyBlock = new MaterialPropertyBlock();
            }
            lineRenderer.GetPropertyBlock(propertyBlock);
            propertyBlock.SetVector("_MainTex_ST", new Vector4(Vector3.Distance(start, end) / tileLength, 1f, 0f, 0f));
            lineRenderer.SetPropertyBlock(propertyBlock);
        }
    }
}
