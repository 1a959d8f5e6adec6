using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handle the logic of the asset ReflectiveRaycast
/// </summary>
[RequireComponent(typeof(TimerEventer))]
public class ReflectiveRaycast : MonoBehaviour
{
    /// <summary>
    /// Null unless storeHits is set in the data asset.
    /// </summary>
    [HideInInspector]
    public List<RaycastHit> storedHits;

    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private SO_Data_ReflectiveRaycast raycastData;
    [SerializeField] protected Transform startTransform;
    [SerializeField] private TimerEventer doCastTimer;

    [SerializeField] protected Transform hitVFX;
    [SerializeField] protected Transform startVFX;
    [SerializeField] private Transform bounceVFXPrefab;

    /// <summary>
    /// These lists are reused between casts to avoid allocating every frame. HitsToPoints returns
    /// lineRendererPoints itself.
    /// </summary>
    private List<Vector3> lineRendererPoints = new List<Vector3>();
    private List<RaycastHit> calculationHits = new List<RaycastHit>();
    private List<Transform> bounceTransforms = new List<Transform>();
    private bool isActiveCasting;
    private Network_Host network_Host;

    /// <summary>
    /// One cooldown covers all damage dealt by this caster, not one per player.
    /// </summary>
    private float dealtDamageTimeStamp;

    private void Awake()
    {
        // Runs before storedHits exists; ClearData allows for the null.
        SetCastingActive(raycastData.isActiveDefault);

        if (raycastData.storeHits)
        {
            storedHits = new List<RaycastHit>();
        }

        // Creates one bounce marker per possible bounce, only once. Changing maxBounces later does
        // not resize this pool.
        for (int i = 0; i < raycastData.maxBounces; i++)
        {
            Transform tr = Instantiate(bounceVFXPrefab, transform);
            tr.gameObject.SetActive(false);
            bounceTransforms.Add(tr);
        }

        // subscribe
        doCastTimer.OnTimerReached += NewCast;
    }

    public void Update()
    {
        if (isActiveCasting)
        {
            // Casts only happen through the timer, so while inactive no rays are cast and no
            // damage is dealt.
            doCastTimer.DoUpdate(Time.deltaTime);
        }
    }

    /// <summary>
    /// Starts a new raycast and updates the LineRenderer and VFX
    /// </summary>
    public void NewCast()
    {
        // clear up
        calculationHits.Clear();
        // Each hit uses up one bounce, which caps the recursion at maxBounces hits.
        int bounces = raycastData.maxBounces;

        // do cast
        Vector3 endPoint = Vector3.zero;
        DoReflectiveCast(startTransform.position, startTransform.forward, ref calculationHits, ref bounces, ref endPoint);

        SetupLineRendererFromHits(lineRenderer, startTransform.position, endPoint, calculationHits);

        // save the hits to list for later usage
        if (raycastData.storeHits)
        {
            // This shares the list rather than copying it, so storedHits is cleared at the start
            // of the next cast.
            storedHits = calculationHits;
        }

        // update VFX
        HandleVFX(calculationHits, endPoint);
    }

    public void SetCastingActive(bool value)
    {
        isActiveCasting = value;
        startVFX.gameObject.SetActiveSafe(value);

        if (!value)
        {
            ClearData();
            ClearLinerenderer(lineRenderer);
        }
    }

    /// <summary>
    /// Called when we HIT an object
    /// </summary>
    /// <param name="go">The hit object</param>
    protected virtual void HandleCastInteract(GameObject go)
    {

    }

    protected virtual void HandleCastDamage(GameObject go)
    {
        if (Dravelin_Network.IsHost && go != null)
        {
            // The player component may sit on a child of the hit object.
            Network_Player player = go.GetComponentInChildren<Network_Player>();
            if (player == null)
            {
                return;
            }

            if (network_Host == null)
            {
                network_Host = ComponentManager<Network_Host>.Value;
            }

            if(Time.time - dealtDamageTimeStamp > raycastData.dealDamageCooldown)
            {
                dealtDamageTimeStamp = Time.time;
                network_Host.DamageEntity(player.Stats, go.transform, raycastData.damage, go.transform.position, Vector3.up, EntityType.Environment);
            }
        }
    }

    protected virtual void HandleVFX(List<RaycastHit> hits, Vector3 endPoint)
    {
        // hit vfx position
        if (hitVFX != null)
        {
            bool showVFX = false;

            if (hits != null && hits.Count > 0)
            {
                // The end point equals the last hit only when the chain ended on a surface. A miss
                // ends in empty space and shows no impact effect.
                if (hits[hits.Count - 1].point == endPoint)
                {
                    showVFX = true;
                }
            }

            hitVFX.gameObject.SetActiveSafe(showVFX);
            if (showVFX)
            {
                hitVFX.position = endPoint;
            }
        }

        // bounce vfx
        if (hits != null && hits.Count > 0)
        {
            for (int i = 0; i < bounceTransforms.Count; i++)
            {
                Transform item = bounceTransforms[i];

                // Every hit except the last is a bounce. For example, 3 hits show markers at hits
                // 0 and 1 and hide the rest.
                if (i < hits.Count - 1)
                {
                    item.gameObject.SetActiveSafe(true);
                    item.position = hits[i].point;
                }
                else
                {
                    item.gameObject.SetActiveSafe(false);
                }
            }
        }
    }

    /// <summary>
    /// Does a cast, handles reflection and gets all RaycastsHits
    /// </summary>
    /// <param name="fromPosition">Start of the cast</param>
    /// <param name="direction">Direction from start</param>
    /// <param name="hits">List of hits happened in the cast</param>
    /// <param name="bounces">Remaining bounce count</param>
    /// <param name="endPoint">End point of the cast</param>
    private void DoReflectiveCast(Vector3 fromPosition, Vector3 direction, ref List<RaycastHit> hits, ref int bounces, ref Vector3 endPoint)
    {
        // set ray
        Ray ray = new Ray(fromPosition, direction);

        // do physics raycast
        Physics.Raycast(ray, out RaycastHit hit, raycastData.raySegmentMaxLength, raycastData.layer_Hit, QueryTriggerInteraction.Ignore);
        // Raycast leaves hit at its default when nothing is struck, so a null collider means a
        // miss.
        if (hit.collider != null)
        {
            // add direction to ray point for offset - needed for better VFX placement
            hit.point = hit.point + ray.direction.normalized * raycastData.hitPointOffset;

            // add the raycast hit to the hits list
            hits.Add(hit);
            bounces--;

            // With the default negative offset, the stored point sits just before the surface. The
            // next segment starts off the surface instead of on it.
            endPoint = hit.point;

            // if hit object is interactable: handle interaction
            if (raycastData.shouldInteract && ((raycastData.layer_Interact.value & 1 << hit.collider.gameObject.layer) == 1 << hit.collider.gameObject.layer))
            {
                // Interaction and damage exclude each other, so a layer in both masks only
                // interacts. Bouncing is checked separately.
                HandleCastInteract(hit.collider.gameObject);
            }
            else if (raycastData.dealsDamage && ((raycastData.layer_dealDamage.value & 1 << hit.collider.gameObject.layer) == 1 << hit.collider.gameObject.layer))
            {
                HandleCastDamage(hit.collider.gameObject);
            }

            // mirror beam
            if (bounces > 0 && ((raycastData.layer_Bounce.value & 1 << hit.collider.gameObject.layer) == 1 << hit.collider.gameObject.layer))
            {
                // OBJECTNORMAL sends the beam straight out along the surface normal whatever the
                // incoming angle. REFLECT mirrors the incoming direction.
                Vector3 reflectDir = raycastData.reflectionMode == SO_Data_ReflectiveRaycast.ReflectionMode.OBJECTNORMAL ? hit.normal : Vector3.Reflect(direction, hit.normal);

                DoReflectiveCast(hit.point, reflectDir, ref hits, ref bounces, ref endPoint);
            }
        }
        else
        {
            // A miss ends the beam at full segment length along this ray. Earlier hits stay in the
            // list.
            endPoint = ray.GetPoint(raycastData.raySegmentMaxLength);
        }
    }


    /// <summary>
    /// Sets the position of the given Linerennder from a point and a list of hits
    /// </summary>
    /// <param name="renderer">Renderer which will be manipulated</param>
    /// <param name="startPosition">Start Point of the Cast</param>
    /// <param name="endPoint">End Point of the Cast</param>
    /// <param name="hits">Hits of the cast</param>
    private void SetupLineRendererFromHits(LineRenderer renderer, Vector3 startPosition, Vector3 endPoint, List<RaycastHit> hits)
    {
        // The points are start, every hit, then the end. After a final hit the end repeats the
        // last hit, so 2 hits give 4 points.
        Vector3[] points = HitsToPoints(startPosition, endPoint, hits).ToArray();
        renderer.positionCount = points.Length;
        renderer.SetPositions(points);
    }

    /// <summary>
    /// Generates a Vector3 list of the points
    /// </summary>
    /// <param name="startPoint">Position of the cast start</param>
    /// <param name="endPoint">Position of the cast end</param>
    /// <param name="hits">List of hits</param>
    /// <returns>List of Vector3</returns>
    private List<Vector3> HitsToPoints(Vector3 startPoint, Vector3 endPoint, List<RaycastHit> hits)
    {
        // clear old stuff
        lineRendererPoints.Clear();

        // start pos
        lineRendererPoints.Add(startPoint);

        // add all the hit points
        if (hits.Count > 0)
        {
            for (int i = 0; i < hits.Count; i++)
            {
                lineRendererPoints.Add(hits[i].point);
            }

            // add end point
            lineRendererPoints.Add(endPoint);
        }
        else
        {
            lineRendererPoints.Add(endPoint);
        }

        return lineRendererPoints;
    }

    /// <summary>
    /// Clears lists and arrays for GC reasons
    /// </summary>
    private void ClearData()
    {
        if (storedHits != null)
        {
            storedHits.Clear();
        }
        lineRendererPoints.Clear();
        calculationHits.Clear();
    }

    /// <summary>
    /// Clears the Liner renderer from points in order for not rendering them
    /// </summary>
    /// <param name="renderer">Linerenderer</param>
    private void ClearLinerenderer(LineRenderer renderer)
    {
        // Zero positions hides the line without disabling the renderer.
        renderer.positionCount = 0;
    }
}
