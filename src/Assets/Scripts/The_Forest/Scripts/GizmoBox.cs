using UnityEngine;

public class GizmoBox : MonoBehaviour
{
    [SerializeField] private Vector3 size = Vector3.one;

    public Collider[] GetOverlaps(bool includeTriggers, int layerMask)
    {
        Vector3 halfExtents = Vector3.Scale(size, transform.lossyScale) / 2f;
        return Physics.OverlapBox(transform.position, halfExtents, transform.rotation, layerMask, includeTriggers ? QueryTriggerInteraction.Collide : QueryTriggerInteraction.Ignore);
    }

    public bool IsColliding(bool includeTriggers, int layerMask)
    {
        return GetOverlaps(includeTriggers, layerMask).Length > 0;
    }
}
