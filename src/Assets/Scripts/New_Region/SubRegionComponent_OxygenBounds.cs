/*
 * Marks a subregion's oxygen surface height and registers under its own type.
 */
using UnityEngine;

public class SubRegionComponent_OxygenBounds : SubregionComponent
{
    /// <summary>
    /// Example: transform y 10 with surfaceOffset -2 gives 8.
    /// </summary>
    public float SurfacePointY => transform.position.y + surfaceOffset;

    [SerializeField] private float surfaceOffset = 0;
    public override void AddSubregionComponent()
    {
        GetComponent<Subregion>().subregionComponents.Add(typeof(SubRegionComponent_OxygenBounds), this);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, transform.position + Vector3.up * surfaceOffset);
    }
}
