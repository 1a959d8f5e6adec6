/*
 * Runs a networked seagull as a state machine: on the host it hovers around a follow point,
 * periodically searches for a crop plot, scarecrow or unoccupied nest, dives to it, then pecks or
 * broods before returning to Hover, and on lethal damage becomes a physics body that floats or
 * rests until removed. Clients never run the state machine; Deserialize feeds them position,
 * direction, parent, animator flags and currentState, and Update eases the bird toward those
 * values with physics switched off. Start must run before hovering works, and LateStart supplies
 * the follow point 2 seconds later. Message_Seagull_Create carries a seagull's indices and a
 * position packed into integer hundredths.
 */
using FMODUnity;
using UnityEngine;
using System.Collections;
using Steamworks;
using System.Collections.Generic;

[RequireComponent(typeof(Network_Entity))]
public class Seagull : MonoBehaviour_NetworkTick
{
    /// <summary>
    /// Sampled once in Start into flyAwayTime.
    /// </summary>
    [SerializeField] private Interval_Float flyAwayTimeInterval;
    /// <summary>
    /// Used by both the scarecrow overlap search and the vision spherecasts, so any collider on
    /// these layers can block the bird's line of sight.
    /// </summary>
    [SerializeField] private LayerMask itemSearchMask;
    [SerializeField] private LayerMask playerSearchMask;
    /// <summary>
    /// When false, LeaveNest lays only a feather, even after a full brood.
    /// </summary>
    [SerializeField] private bool dropEggInNest;

    [Header("Settings")]
    [SerializeField] private float turnSpeed = 10f;
    [SerializeField] private float flightSpeed = 5f;
    [SerializeField] private float diveSpeed = 10f;
    /// <summary>
    /// The dive ends at this distance; Peck and Ruva then close the remaining gap with
    /// MoveTowardsPoint.
    /// </summary>
    [SerializeField] private float stopDiveDistance = 3f;
    [SerializeField] float reachPointDistance = 0.75f;
    [SerializeField] float searchPlayerRadius = 2f;
    [SerializeField] float searchScarecrowRadius = 6f;
    [SerializeField] float raycastRadius = 0.2f;
    /// <summary>
    /// Seconds accumulated in broodTimer, only while in Ruva with no player near the nest.
    /// </summary>
    [SerializeField] float broodTime = 320f;
    /// <summary>
    /// Delay in seconds before the host removes a dead bird's pickup item.
    /// </summary>
    [SerializeField] float removeDeadTime = 300f;
    /// <summary>
    /// Seconds between entering Peck and the scheduled Peck call.
    /// </summary>
    [SerializeField] private float timeUntilEatCrop = 10f;
    public float hitForce = 100f;

    [Header("Components")]
    public Network_Entity entityComponent;
    public Animator anim;
    [SerializeField] private Rigidbody rigidBody;
    [SerializeField] private Collider[] deadColliders;
    public PickupItem pickupItem;
    public PickupChanneling pickupItemChanneling;
    public WaterFloatDravelin_Rigidbody waterFloat;
    /// <summary>
    /// Multiplied by 60 when the host builds findNestTimer, so the default 5 becomes 300.
    /// </summary>
    [SerializeField] private float searchCropInterval = 5f;

    public SeagullState currentState;
    private float currentSpeed;
    private bool reachedAltitude;
    private float animFlySpeed;
    private float animFlySpeedTarget;
    private float flyAwayTimer;
    private float flyAwayTime;
    /// <summary>
    /// Reset to zero each time the bird enters Ruva.
    /// </summary>
    [HideInInspector] public float broodTimer;
    private bool sitting;

    /// <summary>
    /// Set on entering FlyAway: 200 units ahead along the bird's horizontal heading.
    /// </summary>
    private Vector3 flyAwayPoint;
    /// <summary>
    /// Null until LateStart runs; Update_Hover does nothing while it is null.
    /// </summary>
    private Transform pointToFollow;
    private Transform raftFollowParent;
    private Transform lockedPivotTransform;

    [HideInInspector] public Transform targetPoint;
    [HideInInspector] public Cropplot targetCropplot;
    [HideInInspector] public Scarecrow targetScarecrow;
    [HideInInspector] public BirdsNest currentNest;

    private Dravelin_Network network;
    private PlantManager localPlantManager;
    private Network_Host_Entities host_Entities;

    /// <summary>
    /// Created only on the host; it stays null on clients, so every use is behind an IsHost check.
    /// </summary>
    private TimerEventer findNestTimer;

    public bool Sitting { get => sitting; set => sitting = value; }

    [SerializeField] private StudioEventEmitter eventEmitter_Damaged;
    [SerializeField] private StudioEventEmitter eventEmitter_Wingflap;
    [SerializeField] private StudioEventEmitter eventEmitter_Peck;
    [SerializeField] private StudioEventEmitter eventEmitter_Scream;
    [SerializeField] private Interval_Float screamInterval;

    [SerializeField] float netPosLerpSpeed;
    [SerializeField] float netRotLerpSpeed;

    /// <summary>
    /// Read as world space when the bird has no parent and as local space under a parent.
    /// </summary>
    private Vector3 networkPosition;
    private Vector3 networkForwardDirection;

    /// <summary>
    /// Runs the search immediately instead of waiting for findNestTimer; it still returns early
    /// unless reachedAltitude is set.
    /// </summary>
    private void SearchInstant() 
    {
        FindCropplotAndNest();
    }

    private void Awake()
    {
        // raftFollowParent is not assigned until Start, so this first Hover setup parents to null
        // and schedules the first Scream; Start then reparents.
        SwitchState(SeagullState.Hover);
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        raftFollowParent = SingletonGeneric<GameManager>.Singleton.raftFollowParent;
        lockedPivotTransform = SingletonGeneric<GameManager>.Singleton.lockedPivot;

        host_Entities = ComponentManager<Network_Host_Entities>.Value;
        // Paired with the decrement in OnDestroy so the host's seagull count stays balanced.
        host_Entities.SeagullCount++;

        flyAwayTime = flyAwayTimeInterval.GetRandomValue();

        entityComponent.OnDamageTakenEvent += OnDamageTaken;

        // Runs until StopAllCoroutines in the Dead or Ruva setup ends it; after that
        // animFlySpeedTarget keeps its last value.
        StartCoroutine(SetFlySpeed());

        WorldShiftManager.OnWorldShift += OnWorldShift;

        transform.SetParent(raftFollowParent);

        //Initialize the network ID for the pickup item
        if (pickupItem != null && pickupItem.networkID != null)
        {
            // Gives the pickup's network ID this behaviour's ObjectIndex before registering it as
            // PickupItem_Networked.
            pickupItem.networkID.ObjectIndex = ObjectIndex;
            NetworkIDManager.AddNetworkID(pickupItem.networkID, typeof(PickupItem_Networked));
        }

        //Catch the event we picked the seagull up
        if (Dravelin_Network.IsHost)
        {
            // Host-only wiring: the search timer fires FindCropplotAndNest, and picking the bird
            // up broadcasts its removal.
            findNestTimer = new TimerEventer(searchCropInterval * 60, 0f);
            pickupItem.networkID.OnPickedUp += OnPickedUp;
            findNestTimer.OnTimerReached += FindCropplotAndNest;
        }

        // Delayed by 2 seconds; until it runs, pointToFollow is null and Hover leaves the bird in
        // place.
        Invoke("LateStart", 2.0f);
    }

    private void LateStart()
    {
        pointToFollow = ComponentManager<SeagullParent>.Value.AddSeagullPoint();
    }

    private void Update()
    {
        // Lerp by deltaTime closes only a small share of the gap each frame (about 1/60 at 60
        // fps), so the blend drifts slowly toward each new random target.
        animFlySpeed = Mathf.Lerp(animFlySpeed, animFlySpeedTarget, Time.deltaTime);
        anim.SetFloat("FlySpeed", animFlySpeed);
        //If the seagull is not on our physics authority
        if (!Dravelin_Network.IsHost)
        {
            // The host has physics authority, so clients disable floating and make the body
            // kinematic before applying network values.
            if (waterFloat.enabled || waterFloat.setToSurface)
            {
                waterFloat.enabled = false;
                waterFloat.setToSurface = false;
            }

            if (rigidBody.isKinematic == false)
            {
                rigidBody.isKinematic = true;
                rigidBody.useGravity = false;
            }

            if (transform.parent == null)
            {
                // Eases toward the last received position instead of snapping, at netPosLerpSpeed
                // per second.
                transform.position = Vector3.Lerp(transform.position, networkPosition, Time.deltaTime * netPosLerpSpeed);
            }
            else
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, networkPosition, Time.deltaTime * netPosLerpSpeed);
            }

            RotateTowards(networkForwardDirection, netRotLerpSpeed);
            return;
        }

        //Update the network tick so we send out the network state
        UpdateNetworkTick();

        // SeagullState.None has no case, so after FlyAway ends the bird receives no further
        // updates here.
        switch (currentState)
        {
            case SeagullState.Hover:
                {
                    Update_Hover();
                    break;
                }
            case SeagullState.Dive:
                {
                    Update_Dive();
                    break;
                }
            case SeagullState.Peck:
                {
                    Update_Pick();
                    break;
                }
            case SeagullState.FlyAway:
                {
                    Update_FlyAway();
                    break;
                }
            case SeagullState.Dead:
                {
                    Update_Dead();
                    break;
                }
            case SeagullState.Ruva:
                {
                    Update_Ruva();
                    break;
                }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Matches the increment in Start.
        host_Entities.SeagullCount--;

        NetworkIDManager.RemoveNetworkTickID(this);
        NetworkIDManager.RemoveNetworkID(this);
        NetworkIDManager.RemoveNetworkID(entityComponent);
        WorldShiftManager.OnWorldShift -= OnWorldShift;

        if (pickupItem != null && pickupItem.networkID != null)
        {
            NetworkIDManager.RemoveNetworkID(pickupItem.networkID);
        }

        // Relies on the host-only setup in Start, where findNestTimer and the OnPickedUp
        // subscription were created.
        if (Dravelin_Network.IsHost)
        {
            pickupItem.networkID.OnPickedUp -= OnPickedUp;
            findNestTimer.OnTimerReached -= FindCropplotAndNest;
            findNestTimer = null;
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (currentState == SeagullState.Hover)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, searchPlayerRadius);
        }
        if (currentState == SeagullState.Peck && targetPoint != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(this.targetPoint.position, searchPlayerRadius);
        }
    }

    private void OnWorldShift(Vector3 shift)
    {
        // Only a dead bird with no tracked parent moves itself; parented birds move with their
        // parent, while networkPosition is shifted in every state.
        if (currentState == SeagullState.Dead && GetParent() == SeagullParentEnum.None)
        {
            transform.position -= shift;
        }
        networkPosition -= shift;
    }

    private void Update_Hover()
    {
        if (pointToFollow == null)
            return;

        Debug.DrawLine(transform.position, pointToFollow.position, Color.green);

        // Lerp at rate 4 per second toward flightSpeed; the bird moves along its facing and turns
        // toward the point, finishing within 0.1 units.
        currentSpeed = Mathf.Lerp(currentSpeed, flightSpeed, Time.deltaTime * 4f);
        MoveAndRotateTowardsPoint(pointToFollow.position, currentSpeed, 0.1f);

        float heightDifference = Mathf.Abs(transform.position.y - pointToFollow.position.y);

        // Within 2 units vertically counts as altitude; FindCropplotAndNest refuses to search
        // without it.
        reachedAltitude = heightDifference <= 2f;

        anim.SetBool("FlyingAltitude", reachedAltitude);

        if (Dravelin_Network.IsHost)
        {
            // The search timer advances only in Hover, so searches can start only while hovering.
            findNestTimer.DoUpdate(Time.deltaTime, true);
        }
    }

    private void Update_FlyAway()
    {
        Debug.DrawLine(transform.position, flyAwayPoint, Color.red);
        // Reach distance 1; on arrival the behaviour is marked dead and moved to None.
        bool reachedEnd = MoveAndRotateTowardsPoint(flyAwayPoint, flightSpeed, 1f);
        if (reachedEnd)
        {
            NetworkUpdateManager.SetBehaviourDead(this);
            SwitchState(SeagullState.None);
        }
    }

    private void Update_Dive()
    {
        if (targetPoint == null)
        {
            if (currentState != SeagullState.Hover)
            {
                SwitchState(SeagullState.Hover);
            }
            return;
        }

        Debug.DrawLine(this.transform.position, targetPoint.position, Color.green);

        // SwitchState(Dive) already sets currentSpeed to diveSpeed, and SmoothStep between two
        // equal values returns that value, so the speed stays at diveSpeed throughout the dive.
        currentSpeed = Mathf.SmoothStep(currentSpeed, diveSpeed, Time.deltaTime);

        bool reachedDive = MoveAndRotateTowardsPoint(targetPoint.position, currentSpeed, stopDiveDistance);
        
        // A set currentNest means brooding; otherwise the target is a crop plot or scarecrow and
        // the bird pecks.
        if (reachedDive)
        {
            if (currentNest == null)
            {
                SwitchState(SeagullState.Peck);
            }
            else
            {
                SwitchState(SeagullState.Ruva);
            }
        }
    }

    private void Update_Pick() 
    {
        if (targetPoint == null)
        {
            SwitchState(SeagullState.Hover);
            return;
        }

        Debug.DrawLine(this.transform.position, targetPoint.position, Color.green);

        // Damped toward 0.5; Sitting turns on once speed falls to 0.55 or below, e.g. from
        // diveSpeed 10 after a short slowdown.
        currentSpeed = Helper.Damp(currentSpeed, 0.5f, 0.15f, Time.deltaTime);
        if (currentSpeed <= 0.55f)
        {
            Sitting = true;
        }

        // Within reachPointDistance the bird snaps onto the landing point and stays there.
        if (MoveTowardsPoint(targetPoint.position, currentSpeed, reachPointDistance))
        {
            transform.position = targetPoint.position;
        }

        // Turns at half speed to match the landing point's facing.
        RotateTowards(targetPoint.forward, turnSpeed / 2f);

        // Switching to Hover also cancels the pending Peck, so the crop or scarecrow is spared.
        if (PlayerIsWithinVicinity(targetPoint.position, searchPlayerRadius))
        {
            SwitchState(SeagullState.Hover);
        }
    }

    private void Update_Dead()
    {
        // A 0.5-unit downward ray against blocking layers decides between resting on a surface and
        // floating in the sea.
        if (Physics.Raycast(transform.position, Vector3.down, 0.5f, LayerMasks.MASK_Block))
        {
            if (waterFloat.enabled)
            {
                //The bird is on the ground
                waterFloat.enabled = false;
                // The body becomes non-kinematic in SwitchState(Dead); here gravity is enabled
                // once the bird lands on a surface.
                rigidBody.isKinematic = false;
                rigidBody.useGravity = true;
            }

            if (transform.parent != lockedPivotTransform)
            {
                transform.SetParent(lockedPivotTransform);
            }
        }
        else
        {
            waterFloat.enabled = true;
            //The bird is in the sea
            if (transform.parent != null)
            {
                transform.SetParent(null);
            }
        }
    }

    private void Update_Ruva()
    {
        if (targetPoint == null)
        {
            SwitchState(SeagullState.Hover);
            return;
        }

        Debug.DrawLine(this.transform.position, targetPoint.position, Color.green);

        // Damped toward 0.3 so the bird creeps onto the nest's landing point.
        currentSpeed = Helper.Damp(currentSpeed, 0.3f, 0.15f, Time.deltaTime);

        // Sitting mirrors whether the bird is parented to the locked pivot, which the Ruva setup
        // does.
        if (transform.parent == lockedPivotTransform)
        {
            Sitting = true;
        }
        else
        {
            Sitting = false;
        }

        if (MoveTowardsPoint(targetPoint.position, currentSpeed, reachPointDistance))
        {
            transform.position = targetPoint.position;
        }

        // Negated cross of up and right gives the horizontal forward: for right (1,0,0),
        // Cross((0,1,0),(1,0,0)) is (0,0,-1), negated (0,0,1). The bird levels out and keeps its
        // heading.
        Vector3 right = -Vector3.Cross(Vector3.up, transform.right).normalized;
        RotateTowards(right, turnSpeed / 2);

        // A nearby player ends brooding without an egg; otherwise a full broodTime leaves an egg,
        // if dropEggInNest allows.
        if (PlayerIsWithinVicinity(targetPoint.position, searchPlayerRadius))
        {
            LeaveNest(false);
        }
        else
        {
            broodTimer += Time.deltaTime;
            if (broodTimer >= broodTime)
            {
                LeaveNest(true);
            }
        }
    }

    //If a seagull swaps state make sure to call this method to initialize the state correctly
    public void SwitchState(SeagullState newState)
    {
        switch (newState)
        {
            // Frees a held scarecrow but clears currentNest without resetting its Occuppied flag;
            // LeaveNest resets that flag before calling here.
            case SeagullState.Hover:
                if (targetScarecrow != null)
                {
                    targetScarecrow.Occupied = false;
                }
                targetScarecrow = null;
                targetCropplot = null;
                currentNest = null;
                Sitting = false;

                anim.SetBool("Peck_Cropplot", false);
                anim.SetBool("Peck_Scarecrow", false);
                anim.SetBool("Nest", false);

                // CancelInvoke with no name drops every pending invoke on this behaviour,
                // including a scheduled Peck or Scream, before a new scream cycle starts.
                CancelInvoke();

                Invoke(nameof(Scream), screamInterval.GetRandomValue());

                transform.SetParent(raftFollowParent);
                break;
            case SeagullState.Dive:
                transform.SetParent(raftFollowParent);

                // FindCropplotAndNest sets exactly one target field before switching here, and the
                // check order picks the matching animator flag.
                if (targetCropplot != null)
                {
                    anim.SetBool("Peck_Cropplot", true);
                }
                else if (targetScarecrow != null)
                {
                    anim.SetBool("Peck_Scarecrow", true);
                }
                else if (currentNest != null)
                {
                    anim.SetBool("Nest", true);
                }

                CancelInvoke();
                currentSpeed = diveSpeed;
                break;
            case SeagullState.Peck:
                anim.SetTrigger("Sit");
                // Parenting to the locked pivot keeps the sitting bird fixed relative to that
                // pivot.
                transform.SetParent(lockedPivotTransform);

                CancelInvoke();
                // Runs Peck after timeUntilEatCrop unless a later state switch cancels it.
                Invoke(nameof(Peck), timeUntilEatCrop);
                break;
            case SeagullState.FlyAway:
                CancelInvoke();

                Vector3 right = -Vector3.Cross(Vector3.up, transform.right).normalized;
                // Same horizontal-forward vector as in Update_Ruva, so the bird flies 200 units
                // straight ahead.
                flyAwayPoint = transform.position + right * 200f;
                break;
            case SeagullState.Dead:
                anim.SetBool("Dead", true);
                pickupItemChanneling.SetPickupColliderState(true);
                Sitting = false;
                // Releases any nest or scarecrow so other birds can claim them.
                if (currentNest != null)
                {
                    currentNest.Occuppied = false;
                }
                if (targetScarecrow != null)
                {
                    targetScarecrow.Occupied = false;
                }
                targetScarecrow = null;
                CancelInvoke();
                // Stops SetFlySpeed and any earlier coroutine before the removal coroutine is
                // started below.
                StopAllCoroutines();

                rigidBody.isKinematic = false;
                foreach (Collider col in deadColliders)
                {
                    col.enabled = false;
                }

                // Because currentState still holds the old state, removal is scheduled only on the
                // first switch into Dead.
                if (Dravelin_Network.IsHost && currentState != SeagullState.Dead)
                {
                    StartCoroutine(RemoveFromGame(removeDeadTime));
                }
                break;
            case SeagullState.Ruva:
                anim.SetTrigger("Sit");
                broodTimer = 0f;
                transform.SetParent(lockedPivotTransform);

                CancelInvoke();
                StopAllCoroutines();

                break;
        }
        currentState = newState;  
    }

    //Finds the landing position inside a node containing seagull landing points
    public Transform GetBirdlandingPos(Transform root)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.tag == "BirdLanding")
            {
                return child;
            }
        }
        return root;
    }

    public SeagullParentEnum GetParent()
    {
        // Fetches the pivot lazily because this can be called before Start has cached it.
        if (lockedPivotTransform == null && SingletonGeneric<GameManager>.Singleton != null)
        {
            lockedPivotTransform = SingletonGeneric<GameManager>.Singleton.lockedPivot;
        }

        // Reports None whenever a parent reference is missing, even if the bird is actually
        // parented.
        if (transform == null || lockedPivotTransform == null || raftFollowParent == null)
            return SeagullParentEnum.None;

        if (lockedPivotTransform != null && transform.parent == lockedPivotTransform)
        {
            return SeagullParentEnum.LockedPivot;
        }
        else if (transform.parent == raftFollowParent)
        {
            return SeagullParentEnum.RaftFollow;
        }
        return SeagullParentEnum.None;
    }

    private void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType) 
    {
        ParticleManager.PlaySystem("Blood_Spear", hitPoint, Quaternion.LookRotation(hitNormal), true);

        // A lethal hit switches to Dead on whichever peer runs this, then applies the impulse to
        // the now non-kinematic body, pushing it away from the hit surface.
        if (entityComponent.stat_health.IsDead() && currentState != SeagullState.Dead)
        {
            SwitchState(SeagullState.Dead);
            rigidBody.AddForce(-hitNormal * hitForce, ForceMode.Impulse);

            //Stats
            AchievementHandler.Stat_player_birdKills++;
            // Updates the kill stat on the peer where this handler runs.
            AchievementHandler.SetStat(StatType.stat_player_birdKills, AchievementHandler.Stat_player_birdKills);
        }
        else if (currentState != SeagullState.Dead)
        {
            eventEmitter_Damaged.Play();

            // Non-lethal hits change state only on the host; clients just play the sound.
            if (Dravelin_Network.IsHost)
            {
                if (currentState == SeagullState.Peck)
                {
                    SwitchState(SeagullState.Hover);
                }
                else if (currentState == SeagullState.Ruva)
                {
                    LeaveNest(false);
                }
            }
        }
    }

    /// <summary>
    /// Eats at most one crop: the first busy slot is harvested, sent to the other peers first and
    /// then applied locally. The bird always returns to Hover afterwards.
    /// </summary>
    private void Peck()
    {
        if (targetCropplot != null)
        {
            //Eat the crop
            foreach (PlantationSlot slot in targetCropplot.plantationSlots)
            {
                if (slot.busy)
                {
                    if (localPlantManager == null)
                    {
                        // Cached from the local player on first use.
                        localPlantManager = ComponentManager<Network_Player>.Value.PlantManager;
                    }
                    network.RPC(new Message_HarvestPlant(Messages.PlantManager_HarvestPlant, localPlantManager, slot.plant, false), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    localPlantManager.Harvest(slot.plant, false);
                    break;
                }
            }
        }
        else if (targetScarecrow != null)
        {
            targetScarecrow.DamageScarecrow();
        }
        SwitchState(SeagullState.Hover);
    }

    /// <summary>
    /// Searches crop plots first when the game mode allows it, then nests; the first candidate that
    /// passes every check is chosen, and exactly one dive starts per call.
    /// </summary>
    private void FindCropplotAndNest()
    {
        if (!reachedAltitude)
            return;

        //Look for cropplots
        if (GameModeValueManager.GetCurrentGameModeValue().seagullVariables.attacksCrops)
        {
            foreach (var cropplot in PlantManager.allCropplots)
            {
                //Check if the crop is ready to peck it
                if (cropplot.peckable == false || cropplot.ContainsCrops == false)
                    continue;

                //Check for a clear line of sight towards the crop
                if (CheckVisionToPoint(cropplot.transform.position, "Cropplot", QueryTriggerInteraction.Ignore) == false)
                    continue;

                //check for a player in the vicinity
                if (PlayerIsWithinVicinity(cropplot.transform.position, searchPlayerRadius))
                    continue;

                //Look for a scarecrow which will deter the bird
                Scarecrow scarecrow = GetScarecrowInVicinity(cropplot.transform.position, searchScarecrowRadius);
                // A free, healthy scarecrow within searchScarecrowRadius replaces the target, e.g.
                // a crop plot with such a scarecrow 4 units away sends the bird to the scarecrow
                // instead.
                if (scarecrow == null)
                {
                    //No scarecrow -> attack the cropplot
                    targetCropplot = cropplot;
                    targetPoint = GetBirdlandingPos(targetCropplot.transform);
                    SwitchState(SeagullState.Dive);
                }
                else
                {
                    //There is a scarecrow -> attack the scarecrow
                    targetScarecrow = scarecrow;
                    targetScarecrow.Occupied = true;
                    targetPoint = GetBirdlandingPos(targetScarecrow.transform);
                    SwitchState(SeagullState.Dive);
                }
                // Returns after the first valid plot, so later plots and all nests are skipped
                // this round.
                return;
            }
        }

        //Look for birdsnest
        foreach (var nest in BirdsNest.AllNests)
        {
            //Check if a bird already has the nest
            if (nest.Occuppied == true)
                continue;

            //Check if there is a landing spot on the bird nest
            Transform p = GetBirdlandingPos(nest.transform);
            // GetBirdlandingPos returns the nest itself when it has no landing child.
            Vector3 landingPoint = p != null ? p.position : nest.transform.position;

            //Check if the bird has a clear vision on the nest
            if (CheckVisionToPoint(landingPoint, "BirdsNest", QueryTriggerInteraction.Collide) == false)
                continue;

            //Check for a player in the vicinity
            if (PlayerIsWithinVicinity(landingPoint, searchPlayerRadius))
                continue;

            Scarecrow scarecrow = GetScarecrowInVicinity(landingPoint, searchScarecrowRadius);
            if (scarecrow == null)
            {
                //No scarecrow -> attack the nest
                currentNest = nest;
                // Claimed before the dive so other seagulls skip this nest.
                currentNest.Occuppied = true;
                targetPoint = GetBirdlandingPos(currentNest.transform);
                SwitchState(SeagullState.Dive);
            }
            else
            {
                //There is a scarecrow -> attack the scarecrow
                targetScarecrow = scarecrow;
                targetScarecrow.Occupied = true;
                targetPoint = GetBirdlandingPos(targetScarecrow.transform);
                SwitchState(SeagullState.Dive);
            }
            return;
        }
    }

    /// <summary>
    /// Returns the first qualifying scarecrow in overlap order; every call shown leaves
    /// requireVisionToTarget false, so the raycast branch does not run for them.
    /// </summary>
    private Scarecrow GetScarecrowInVicinity(Vector3 point, float radius, bool requireVisionToTarget = false)
    {
        Collider[] cols = Physics.OverlapSphere(point, radius, itemSearchMask);

        foreach (var col in cols)
        {
            if (col.tag =="Scarecrow")
            {
                Scarecrow scarecrow = col.GetComponentInParent<Scarecrow>();
                // Occupied scarecrows and those with zero health are skipped.
                if (scarecrow != null && scarecrow.Occupied == false && scarecrow.Health > 0)
                {
                    if (!requireVisionToTarget)
                    {
                        return scarecrow;
                    }
                    else
                    {
                        Vector3 dir = (scarecrow.transform.position - transform.position).normalized;
                        RaycastHit carHit;
                        if (Physics.Raycast(transform.position, dir, out carHit, float.MaxValue, itemSearchMask) && carHit.transform.tag == "Scarecrow")
                        {
                            return scarecrow;
                        }
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only when the first thing the sphere hits carries the tag; any closer collider on
    /// itemSearchMask blocks the view. The cast has no length limit, so a tagged object beyond the
    /// point also counts.
    /// </summary>
    private bool CheckVisionToPoint(Vector3 point, string tagToCheck, QueryTriggerInteraction hitTriggers)
    {
        //Make a spherecast to see if the bird has a vision to the point
        Vector3 direction = (point - transform.position).normalized;
        if (Physics.SphereCast(transform.position, raycastRadius, direction, out RaycastHit hit, float.MaxValue, itemSearchMask, hitTriggers))
        {
            if (hit.transform.tag == tagToCheck)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Delegates the radius check to Helper.ClosestPlayerToPoint; any player it returns counts as
    /// nearby.
    /// </summary>
    private bool PlayerIsWithinVicinity(Vector3 point, float radius)
    {
        var player = Helper.ClosestPlayerToPoint(point, radius, false);
        if (player != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every 5 seconds picks a new random animation speed target between 0 and 1; Update blends
    /// toward it.
    /// </summary>
    private IEnumerator SetFlySpeed()
    {
        float timer = 0f;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer >= 5f)
            {
                timer = 0f;
                animFlySpeedTarget = Random.Range(0f, 1f);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Host-only; it removes the pickup item over the network after the delay.
    /// </summary>
    private IEnumerator RemoveFromGame(float secondsDelay)
    {
        yield return new WaitForSeconds(secondsDelay);
        PickupObjectManager.RemovePickupItemNetwork(pickupItem.networkID);
    }

    /// <summary>
    /// Straight-line motion without turning; within reachDistance it returns true without moving.
    /// With reachPointDistance 0.75, a distance of 0.7 returns true and the caller snaps the bird
    /// onto the point.
    /// </summary>
    private bool MoveTowardsPoint(Vector3 point, float speed, float reachDistance = 0.1f)
    {
        if (Vector3.Distance(transform.position, point) <= reachDistance) //Has reached the end
        {
            return true;
        }
        else
        {
            Vector3 moveDirection = (point - transform.position).normalized;
            transform.position += moveDirection * Time.deltaTime * speed;
            return false;
        }
    }

    /// <summary>
    /// Moves along the current facing rather than straight at the point while turning toward it, so
    /// the path curves; a low turn speed gives wide arcs.
    /// </summary>
    private bool MoveAndRotateTowardsPoint(Vector3 point, float speed, float reachDistance = 0.1f)
    {
        if (Vector3.Distance(transform.position, point) <= reachDistance) //Has reached the end
        {
            return true;
        }
        else
        {
            Vector3 moveDirection = (point - transform.position).normalized;
            MoveForward(speed);
            RotateTowards(moveDirection, turnSpeed);
            return false;
        }
    }

    private void MoveForward(float speed)
    {
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    /// <summary>
    /// A zero direction is skipped because LookRotation needs a non-zero vector. The blend factor
    /// is deltaTime times speed, e.g. turnSpeed 10 at 60 fps rotates about a sixth of the way each
    /// frame.
    /// </summary>
    private void RotateTowards(Vector3 direction, float speed)
    {
        if (direction != Vector3.zero)
        {
            Quaternion lookRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * speed);
        }
    }

    /// <summary>
    /// Requires currentNest to be set. The integer Random.Range excludes its maximum, so for three
    /// eggs the ID is 1, 2 or 3. Each item is sent to other peers before being applied locally, and
    /// the nest is released before returning to Hover.
    /// </summary>
    private void LeaveNest(bool layEggs)
    {
        //Lay egg
        if (layEggs && dropEggInNest)
        {
            int eggID = Random.Range(1, currentNest.eggs.Length+1);
            network.RPC(new Message_Birdnest_Lay(Messages.BirdsNest_LayEgg, currentNest, eggID), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            currentNest.LayEgg(eggID);
        }

        //Lay feather
        int feakerID = Random.Range(1, currentNest.feathers.Length+1);
        network.RPC(new Message_Birdnest_Lay(Messages.BirdsNest_LayFeather, currentNest, feakerID), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        currentNest.LayFeather(feakerID);

        currentNest.Occuppied = false;
        SwitchState(SeagullState.Hover);
    }

    private void OnPickedUp()
    {
        if (Dravelin_Network.IsHost)
        {
            // Tells the other peers to drop this seagull behaviour once it has been picked up.
            NetworkIDManager.SendIDBehaviourDead(ObjectIndex, typeof(Seagull), false);
        }
    }

    public void Animation_Peck()
    {
        eventEmitter_Peck.Play();
    }

    public void Animation_Flap()
    {
        eventEmitter_Wingflap.Play();
    }

    /// <summary>
    /// Reschedules itself only while hovering; most state switches also cancel it through
    /// CancelInvoke.
    /// </summary>
    private void Scream()
    {
        eventEmitter_Scream.Play();
        if (currentState == SeagullState.Hover)
        {
            Invoke(nameof(Scream), screamInterval.GetRandomValue());
        }
    }

    #region Serialize / Deserialize
    public override RGD Serialize_Save()
    {
        return new RGD_Seagull(RGDType.Entity_Seagull, this);
    }

    /// <summary>
    /// Queues a snapshot of this bird for the host's network tick.
    /// </summary>
    public override void Serialize_Update()
    {
        AddMessage(new Message_Seagull_Update(Messages.Seagull_Update, network.NetworkIDManager, ObjectIndex, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        // Unity's overloaded null check catches a destroyed object that is still receiving
        // messages.
        if (this == null)
        {
            return false;
        }

        switch (msg.Type)
        {
            case Messages.Seagull_Update:
                {
                    Message_Seagull_Update data = msg as Message_Seagull_Update;

                    networkPosition = data.Position;
                    networkForwardDirection = data.ForwardDirection;

                    Sitting = data.Sitting;

                    anim.SetBool("Sit", data.Anim_Sitting);
                    anim.SetBool("FlyingAltitude", data.Anim_FlyingAltitude);
                    anim.SetBool("Nest", data.Anim_Nest);
                    anim.SetBool("Peck_Cropplot", data.Anim_Cropplot);
                    anim.SetBool("Peck_Scarecrow", data.Anim_Scarecrow);

                    // Mirrors the host's parent so networkPosition is read in the same space.
                    if (data.SeagullParentEnum == SeagullParentEnum.RaftFollow)
                    {
                        if (transform.parent != raftFollowParent)
                        {
                            transform.SetParent(raftFollowParent);
                        }
                    }
                    else if (data.SeagullParentEnum == SeagullParentEnum.LockedPivot)
                    {
                        if (transform.parent != lockedPivotTransform)
                        {
                            transform.SetParent(lockedPivotTransform);
                        }
                    }
                    else
                    {
                        if (transform.parent != null)
                        {
                            transform.SetParent(null);
                        }
                    }
                    // Assigned directly rather than through SwitchState, so clients skip the setup
                    // side effects.
                    currentState = data.SeagullState;
                    return false;
                }
            case Messages.SetIDBehaviourDead:
                
                Destroy(gameObject);
                

                // True here and in the PickupChannel case only when the handler reports it; update
                // messages always return false.
                return true;
            case Messages.PickupChannel:
                if (pickupItemChanneling == null)
                {
                    Debug.Log("Pickup channeling was null, probably something wrong on " + transform.name);
                    return false;
                }
                else
                {
                    return pickupItemChanneling.HandleNetworkMessageDeserialze(msg as Message_PickupChannel);
                }
        }
        return false;
    }
    #endregion Serialize / Deserialize
}
/// <summary>
/// Creation message carrying the seagull's object, behaviour and entity indices plus a compact
/// position.
/// </summary>
[System.Serializable]
public class Message_Seagull_Create : Message_NetworkBehaviour_ID
{
    public uint seagullObjectIndex;
    public uint seagullBehaviourIndex;
    public uint seagullEntityObjectIndex;

    /// <summary>
    /// Position axes stored as integer hundredths.
    /// </summary>
    private int x;
    private int y;
    private int z;

    public Vector3 Position 
    {
        // Precision is 0.01 and the cast truncates toward zero: 12.347 stores as 1234 and reads
        // back as 12.34. Range is limited to about ±21.4 million units by int.
        get => new Vector3(this.x / 100f, this.y / 100f, this.z / 100f);
        set
        {
            this.x = (int)(value.x * 100);
            this.y = (int)(value.y * 100);
            this.z = (int)(value.z * 100);
        }
    }

    /// <summary>
    /// Copies the seagull's indices and its world position at construction time.
    /// </summary>
    public Message_Seagull_Create(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Seagull seagull) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.seagullObjectIndex = seagull.ObjectIndex;
        this.seagullBehaviourIndex = seagull.BehaviourIndex;
        this.seagullEntityObjectIndex = seagull.entityComponent.ObjectIndex;

        this.Position = seagull.transform.position;
    }
}
