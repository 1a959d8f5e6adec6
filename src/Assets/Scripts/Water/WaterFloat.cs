/*
 * Moves its object's height toward the water surface each frame, sampling the surface height
 * through the required WaterPointGetter only updatePerSecond times a second and reusing the last
 * sample in between. With onlyUnderWater set, the object is pulled up only while its y is below
 * zero; otherwise it always tracks the surface.
 */
using UnityEngine;
using UltimateWater;

[RequireComponent(typeof(WaterPointGetter))]
public class WaterFloatDravelin : MonoBehaviour
{
    [SerializeField] public bool onlyUnderWater;
    [SerializeField] public bool lerp;
    [SerializeField] public float lerpSpeed = 1f;
    [SerializeField] public float updatePerSecond;
    float updateTimer;
    float lastKnownWaterPos;
    WaterPointGetter waterPointGetter;

    private void Awake()
    {
        waterPointGetter = GetComponent<WaterPointGetter>();
    }

    protected virtual void Update()
    {
        UpdateWaterPos();

        if (onlyUnderWater)
        {
            if (transform.position.y < 0)
            {
                SetToSurface();
            }
        }
        else
        {
            SetToSurface();
        }
    }

    private void UpdateWaterPos()
    {
        // Example: updatePerSecond 4 gives an interval of 0.25 s; subtracting the interval rather
        // than zeroing the timer keeps leftover time, so the sampling rate stays steady.
        float updateInterval = 1f / updatePerSecond;
        updateTimer += Time.deltaTime;
        if (updateTimer >= updateInterval)
        {
            updateTimer -= updateInterval;
            lastKnownWaterPos = waterPointGetter.GetWaterPoint(transform.position);
        }
    }

    private void SetToSurface()
    {
        var newPos = transform.position;
        if (newPos.y != lastKnownWaterPos)
        {
            if (lerp)
            {
                newPos.y = Mathf.Lerp(newPos.y, lastKnownWaterPos, Time.deltaTime * lerpSpeed);
            }
            else
            {
                newPos.y = lastKnownWaterPos;
            }
            transform.position = newPos;
        }
    }
}
