/*
 * Fades a single light toward its starting intensity while the player is inside any assigned
 * subregion and toward zero otherwise. Awake records the intensity and may zero it, Update moves
 * it at lerpSpeed units per second, and the gizmo shows whether a subregion is linked.
 */
using UnityEngine;

public class SubregionLight : MonoBehaviour
{
    [SerializeField] private bool disableIntensityAtStart;
    [SerializeField] private Light light;
    [SerializeField] private float lerpSpeed = 1;
    [SerializeField] private Subregion[] subregions;

    private float initialIntensity = 1;

    private void Awake()
    {
        if(light != null)
        {
            initialIntensity = light.intensity;
            if(disableIntensityAtStart)
            {
                light.intensity = 0;
            }
        }

        if (subregions == null || subregions.Length == 0)
        {
            Debug.Log("SubregionLight has no subregion assigned", gameObject);
        }
    }

    private void Update()
    {
        if(light == null)
        {
            return;
        }

        bool isInRegion = false;
        for (int i = 0; i < subregions.Length; i++)
        {
            // Null entries are skipped, so an array holding only nulls leaves the light fading
            // toward zero.
            if (subregions[i] == null) continue;
            if (subregions[i].playerIsWithinSubregion)
            {
                isInRegion = true;
                break;
            }
        }

        if (light.enabled)
        {
            var initial = isInRegion ? initialIntensity : 0;
            if (light.intensity != initial)
            {
                light.intensity = Mathf.MoveTowards(light.intensity, initial, Time.deltaTime * lerpSpeed);
            }
        }
    }

    private void OnDrawGizmos()
    {
        float size = 0;
        // A larger red sphere when no first subregion is set; otherwise a smaller yellow sphere
        // with a line to the first subregion.
        if (subregions == null || subregions.Length == 0 || subregions[0] == null)
        {
            Gizmos.color = Color.red;
            size = 0.5f;
        }
        else
        {
            Gizmos.color = Color.yellow;
            size = 0.25f;
            if(subregions[0] != null) Gizmos.DrawLine(transform.position, subregions[0].transform.position);
        }

        Gizmos.DrawSphere(transform.position, size);
    }

}
