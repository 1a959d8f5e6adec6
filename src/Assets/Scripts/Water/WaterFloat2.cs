/*
 * Makes its object follow the water surface using a WaterSample, blending toward the sampled point
 * each LateUpdate. The Water is kept in a static shared by all instances, found in the scene in
 * the menu or taken from GameManager otherwise. initialPosition is where on the water to sample,
 * while previousPosition holds the last sampled surface point, which subclasses read as the water
 * level. When floatTowardsSurfaceInOxygenRegion is off, an object enabled under a subregion's top
 * is not pulled to the surface.
 */
using System.Collections.Generic;
using UnityEngine;
using UltimateWater;

public class WaterFloatDravelin2 : MonoBehaviour
{
    [SerializeField, Range(0.04f, 1f)] protected float waterPrecision = 0.2f;
    [SerializeField] protected DisplacementMode _DisplacementMode;
    public float lerpSpeed = 10f;
    [SerializeField] bool floatTowardsSurfaceInOxygenRegion = true;
    public float surfaceOffset;
    public bool setToSurface = true;

    bool spawnedInOrUnderOxygenRegion;
    bool hitWaterLast;

    protected static Water water;

    protected Vector3 initialPosition;
    protected Vector3 previousPosition;
    public float PrevYPos { get { return previousPosition.y; } }
    public Vector3 PrevPos { get { return previousPosition; } }

    protected WaterSample sample;

    /// <summary>
    /// These values are cast straight to WaterSample.DisplacementMode, so their numbers must match
    /// that enum's.
    /// </summary>
    public enum DisplacementMode
    {
        Height = 0,
        Displacement = 1
    }


    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (Dravelin_Network.InMenuScene)
        {
            water = FindObjectOfType<Water>();
        }

        if (water == null && GameManager.Singleton != null)
            water = GameManager.Singleton.water;

        if (water == null)
        {
            Debug.Log(gameObject.name + " has no water reference at Start");
            return;
        }

        initialPosition = transform.position;
        previousPosition = initialPosition;

        sample = new WaterSample(water, (WaterSample.DisplacementMode)_DisplacementMode, waterPrecision);
        sample.Start(transform.position);
    }

    private void OnDisable()
    {
        if (sample != null)
        {
            sample.Stop();
        }
    }

    protected virtual void OnEnable()
    {
        if (sample != null)
        {
            sample.Start(transform.position);
            // Resetting both positions on re-enable keeps the next SetToSurface from adding
            // movement made while disabled.
            previousPosition = initialPosition = transform.position;
        }

        spawnedInOrUnderOxygenRegion = false;

        if (!floatTowardsSurfaceInOxygenRegion)
        {
            //if we spawn in an oxygen region then we wont start floating
            List<Region> regions = RegionManager.GetRegionsFromPosition(transform.position);
            if (regions != null)
            {
                foreach (Region r in regions)
                {
                    if (r == null)
                        continue;

                    if (r.subregions != null)
                    {
                        foreach (Subregion sr in r.subregions)
                        {
                            if (sr == null)
                                continue;

                            var topPos = sr.regionArea.GetTopCenterOfArea();
                            // A subregion counts when the object is below its top and its x and z,
                            // taken at the area's center height, give a positive normalized
                            // distance.
                            if (transform.position.y < topPos.y && sr.regionArea.GetNormalizedDistanceToPoint(new Vector3(transform.position.x, sr.regionArea.GetCenterOfArea().y, transform.position.z)) > 0)
                            {
                                spawnedInOrUnderOxygenRegion = true;
                                break;
                            }
                        }
                    }

                    // The inner break leaves only the subregion loop; this return ends the region
                    // loop too.
                    if (spawnedInOrUnderOxygenRegion)
                        return;
                }
            }
        }
    }

    protected virtual void LateUpdate()
    {
        if (sample == null)
        {
            sample = new WaterSample(water, (WaterSample.DisplacementMode)_DisplacementMode, waterPrecision);
        }

        // A jump of more than 5 units between frames restarts sampling at the new spot instead of
        // shifting initialPosition across it.
        if(Vector3.Distance(previousPosition, transform.position) > 5f)
        {
            if(sample != null)
            {
                sample.Stop();
                sample.Start(transform.position);
            }
            previousPosition = initialPosition = transform.position;
        }

        SetToSurface();
    }

    protected virtual void SetToSurface()
    {
        if (sample != null)
        {
            // Shifts the sample point by the object's offset from the last sampled point; in
            // Height mode that point carries the object's own x and z, so the shift is its
            // horizontal movement, e.g. going from x 0 to x 2 moves initialPosition 2 along x.
            initialPosition += transform.position - previousPosition;
            Vector3 lerpedPosition = sample.GetAndReset(initialPosition.x, initialPosition.z, WaterSample.ComputationsMode.ForceCompletion);
            lerpedPosition.y += surfaceOffset;

            if (setToSurface)
            {
                Vector3 currentPos = transform.position;
                if (_DisplacementMode == DisplacementMode.Height)
                {
                    lerpedPosition.x = currentPos.x;
                    lerpedPosition.z = currentPos.z;
                }

                if (floatTowardsSurfaceInOxygenRegion || !spawnedInOrUnderOxygenRegion)
                {
                    // Covers a deltaTime*lerpSpeed fraction of the gap per frame; lerpSpeed 10 at
                    // 60 fps closes about a sixth of it.
                    transform.position = Vector3.Lerp(transform.position, lerpedPosition, Time.deltaTime * lerpSpeed);
                }
            }

            previousPosition = lerpedPosition;
        }
    }

    protected void ResetFloating()
    {
        if (sample == null)
            sample = new WaterSample(water, (WaterSample.DisplacementMode)_DisplacementMode, waterPrecision);

        if (sample != null)
        {
            sample.Start(transform.position);
            previousPosition = initialPosition = transform.position;
        }
    }
}
