/*
 * A floating behaviour that, inside an oxygen subregion, floats toward that region's surface
 * height instead of the ordinary water surface. Each LateUpdate drops the held region once the
 * check position leaves it, and searches for a new one when none is held. It optionally stops
 * surfacing when a roof is overhead. It then uses the base surfacing when no region is held this
 * frame or last frame, and the region version otherwise. While inside a region, previousPosition
 * is set to the region surface so the base method continues smoothly after the object leaves.
 */
using System.Collections.Generic;

using UnityEngine;

public class WaterFloatOxygenBounds : WaterFloatDravelin2
{
    [SerializeField]
    private Subregion oxygenRegion;

    public SubRegionComponent_OxygenBounds oxygenRegionComponent;

    [SerializeField]
    private float stationaryWaterFloatInRegionAmplitude = 0.01f;

    [SerializeField]
    private Transform checkForRegionOffset;

    [SerializeField]
    private bool doAdditionalSurfaceRaycast;

    [SerializeField]
    private float surfaceRaycastUpwardsDistance = 1f;

    [SerializeField]
    private TimerEventer raycastTimer;

    /// <summary>
    /// Both the subregion and its component must be set; DisconnectCurrentRegion clears both
    /// together.
    /// </summary>
    public bool HasOxygenRegion { get { return oxygenRegion != null && oxygenRegionComponent != null; } }

    /// <summary>
    /// Keeps the region path for one extra frame after leaving; on that frame
    /// SetToSurface_OxygenRegion does nothing, and the base method takes over on the next.
    /// </summary>
    private bool hadRegionLastFrame;

    /// <summary>
    /// Once a roof is found, the check repeats every frame instead of waiting for the timer, until
    /// the way is clear.
    /// </summary>
    private bool hitRoof;

    public bool debug;

    public Vector3 CheckFromPosition
    {
        get
        {
            // Inside a region, the check point sits surfaceOffset below the transform plus 0.3,
            // e.g. y 10 with offset 0.5 gives 9.8; outside a region it uses checkForRegionOffset's
            // height when that is set.
            if (HasOxygenRegion)
                return new Vector3(transform.position.x, transform.position.y + -surfaceOffset + 0.3f, transform.position.z);
            else
                return new Vector3(transform.position.x, checkForRegionOffset == null ? transform.position.y : checkForRegionOffset.position.y, transform.position.z);
        }
    }

    protected override void LateUpdate()
    {
        // Does not call base.LateUpdate; only this class's SetToSurface runs each frame.
        SetToSurface();
    }

    protected override void SetToSurface()
    {
        // Started floating outside bounds?
        if(oxygenRegion != null && !setToSurface)
        {
            // A normalized distance of zero or less counts as outside and drops the region; this
            // exit check is skipped while setToSurface is on.
            if(oxygenRegion.regionArea.GetNormalizedDistanceToPoint(CheckFromPosition) <= 0f)
            {
                DisconnectCurrentRegion();
            }
        }


        // Try get region
        FindOxygenRegionAndComponent();

        if (debug)
            Debug.Log(HasOxygenRegion);

        // The roof check runs only when surfacing is on and doAdditionalSurfaceRaycast is set; it
        // can turn surfacing off but never back on.
        if (setToSurface && doAdditionalSurfaceRaycast)
        {
            // every few seconds check if there is something above, then prevent setToSurface
            if (raycastTimer.DoUpdate(Time.deltaTime) || hitRoof)
            {
                if (RoofColliderInTheWay())
                {
                    setToSurface = false;
                    hitRoof = true;
                }
                else
                {
                    hitRoof = false;
                }
            }
        }

        // base method
        if (!HasOxygenRegion && !hadRegionLastFrame)
        {
            base.SetToSurface();
        }
        // Overload component
        else
        {
            SetToSurface_OxygenRegion();
        }

        // Recorded after the branch, so the next frame knows whether a region was held on this
        // one.
        hadRegionLastFrame = HasOxygenRegion;
    }

    private void DisconnectCurrentRegion()
    {
        oxygenRegion = null;
        oxygenRegionComponent = null;
    }

    private void SetToSurface_OxygenRegion()
    {
        if (HasOxygenRegion)
        {
            // smooth floating
            if (setToSurface)
            {
                // The lerp factor is frame time times lerpSpeed, e.g. 0.02 * 5 = 0.1 closes a
                // tenth of the gap each frame.
                transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, oxygenRegionComponent.SurfacePointY + surfaceOffset, transform.position.z), Time.deltaTime * lerpSpeed);
            }

            // setup for when no longer floatin in area so that transition is smooth
            previousPosition = transform.position;
            // Only y is replaced, and it uses the raw surface height without surfaceOffset.
            previousPosition.y = oxygenRegionComponent.SurfacePointY;
        }
    }


    private void FindOxygenRegionAndComponent()
    {
        // check if current oxygenRegionComponent is still valid, && current oxygenRegion is valid, then continue.
        if (oxygenRegionComponent == null || oxygenRegion == null)
        {
            // Returns only regions that carry an oxygen-bounds component type; each one is then
            // searched for a subregion at the same point.
            List<Region> regions = RegionManager.GetRegionsFromPosition(CheckFromPosition, typeof(SubRegionComponent_OxygenBounds));

            if (regions.ContainsItems())
            {
                foreach (Region regionOf in regions)
                {
                    List<Subregion> subRegions = regionOf.GetSubregionsFromPosition(CheckFromPosition);

                    if (subRegions.ContainsItems())
                    {
                        foreach (Subregion subregion in subRegions)
                        {
                            // The field is overwritten for each subregion tried, so after a search
                            // that finds nothing it is left null.
                            oxygenRegionComponent = subregion.GetSubRegionComponent<SubRegionComponent_OxygenBounds>();

                            if (oxygenRegionComponent != null)
                            {
                                oxygenRegion = subregion;
                                // The first subregion with the component wins; the outer check
                                // then stops the region loop as well.
                                break;
                            }
                        }
                    }

                    if (oxygenRegionComponent != null)
                        break;
                }
            }
        }
    }

    private bool RoofColliderInTheWay()
    {
        RaycastHit hit;

        // Casts a box of side 0.25 (half extents 1/8) upward from the center for
        // surfaceRaycastUpwardsDistance against the ground mask, ignoring triggers.
        Physics.BoxCast(transform.position, Vector3.one / 8, Vector3.up, out hit, Quaternion.identity, surfaceRaycastUpwardsDistance, LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore);

        // hit stays at its default when nothing is hit, so a null collider means the way up is
        // clear.
        return hit.collider != null;
    }

   
}
