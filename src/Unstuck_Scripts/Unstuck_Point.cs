/*
 * Registers this transform as an unstuck destination while enabled and removes it when disabled;
 * in the editor it draws a magenta sphere of radius 3 when selected.
 */
using UnityEngine;

public class Unstuck_Point : MonoBehaviour
{
    private void OnEnable()
    {
        Unstuck_PointManager.AddPointToList(transform);
    }

    private void OnDisable()
    {
        Unstuck_PointManager.RemovePointFromList(transform);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(transform.position, 3);
    }
}
