/*
 * Moves a player character every frame. For the local player, it sphere-casts downward for ground
 * and compares camera height with a water surface height to decide whether the camera is
 * submerged. It then runs either ground or water control to build moveDirection, blends in and
 * damps externalVelocity, and moves the CharacterController. For remote players, it smooths toward
 * the position and rotation stored by SetNetworkProperties, reparents under the locked pivot when
 * told to, and drives footstep, fall and swim sounds from the observed movement. Both paths share
 * crouch collider sizing, dead-body handling and upright rotation at the end of Update. Within
 * this class, controllerType is assigned only by SwitchControllerType, which also sets animator
 * flags and plays splash sounds.
 */
using UnityEngine;
using UltimateWater;
using FMODUnity;
using FMOD.Studio;
using System;

[RequireComponent(typeof(CharacterController))]
public class PersonController : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares one subscriber list. It is invoked only when the local
    /// player's stored submersion state actually changes, and is skipped while null.
    /// </summary>
    public static Action<SubmersionState> CameraSubmersionAction;
    /// <summary>
    /// Holds only None or Full, because CameraSubmersionChanged turns Partial into Full before
    /// storing it.
    /// </summary>
    private SubmersionState submersionState;

    /// <summary>
    /// Compared with currentGroundAngle, the y component of the last collision normal (1 on flat
    /// ground, about 0.707 on a 45° slope). Jumping needs the angle to be at least this value, and
    /// the steep-slope push in HandleSlopes applies at or below it.
    /// </summary>
    [SerializeField]
    private float minValidGroundAngle;
    /// <summary>
    /// These three fields are filled by OnControllerColliderHit during controller.Move, so they
    /// describe the last surface touched.
    /// </summary>
    [SerializeField]
    private float currentGroundAngle;
    [SerializeField]
    private Vector3 groundAngle;
    [SerializeField]
    private Vector3 groundPoint;

    public float normalSpeed = 3.0f;
    public float sprintSpeed = 6.0f;
    public float swimSpeed = 2.0f;
    /// <summary>
    /// Subtracted from externalVelocity.y per second while the player is airborne on ground
    /// control, and also for a dead body falling.
    /// </summary>
    public float gravity = 20.0f;
    /// <summary>
    /// Lerp rate per second at which water control decays leftover vertical external velocity
    /// toward zero.
    /// </summary>
    public float stopGravitySpeed = 5.0f;
    /// <summary>
    /// Multiplies ground move speed, camera bob and animation velocity. Setting it through
    /// GroundVelocityModifier also pushes the value to the animator.
    /// </summary>
    [SerializeField]
    private float groundVelocityModifier = 1;
    [SerializeField]
    private float waterVelocityModifier = 1;
    public float jumpSpeed = 8.0f;
    [SerializeField]
    private float jumpCooldown = 0.3f;
    [SerializeField]
    private float crouchHeightCamera = 0.5f;
    [SerializeField]
    private float crouchSpeed = 1f;
    /// <summary>
    /// With the default of 2 and a 2 m collider, the crouched height is 1 m and the center drops by
    /// 2 / (2 × 2) = 0.5 m, so the bottom of the capsule stays where it was.
    /// </summary>
    [Tooltip("Collider height is divided by this number")]
    [SerializeField]
    private float crouchHeight = 2;
    private bool isMovementFree = true;
    /// <summary>
    /// Downward slope snapping only happens when the gap below is at least this large, so tiny gaps
    /// are left alone.
    /// </summary>
    public float slopeMinDistance = 0.05f;
    /// <summary>
    /// These two lerp rates are multiplied by Time.deltaTime when remote players are smoothed
    /// toward their received position and rotation.
    /// </summary>
    public float network_movementLerpSpeed = 8;
    public float network_rotationLerpSpeed = 10;
    /// <summary>
    /// A remote player counts as moving when it is displaced more than this distance in one frame.
    /// </summary>
    public float moveMagLimit = 0.1f;
    [Space(10)]
    public ControllerType controllerType;

    public bool moving;
    public bool sprinting;

    /// <summary>
    /// Ray length used by SetGroundMaterial to find the surface that decides the footstep, jump and
    /// land material parameter.
    /// </summary>
    public float groundRayLength;

    public float downwardSlopeRayLength;
    public float submersionCameraOffset;

    /// <summary>
    /// Last grounded flag received from the network. Remote footsteps are allowed when either this
    /// flag or the local controller reports grounded.
    /// </summary>
    public bool networkGrounded;
    [HideInInspector]
    public bool justLanded;

    /// <summary>
    /// The jump event is used both for the local instance and for one-shots heard on remote
    /// players. LandWater plays on every switch of controller type.
    /// </summary>
    [SerializeField]
    [EventRef]
    private string eventRef_Jump = string.Empty;
    [SerializeField]
    [EventRef]
    private string eventRef_LandGround = string.Empty;
    [SerializeField]
    [EventRef]
    private string eventRef_LandWater = string.Empty;

    [SerializeField]
    private StudioEventEmitter eventEmitter_footstep;
    /// <summary>
    /// Horizontal distance between footsteps. It is multiplied by 1.5 while sprinting.
    /// </summary>
    [SerializeField]
    private float stepDistance = 0.25f;

    [SerializeField]
    private StudioEventEmitter eventEmitter_swim;
    [SerializeField]
    private float swimStepDistance = 0.25f;
    [SerializeField]
    private StudioEventEmitter eventEmitter_fall3D;
    [SerializeField]
    private StudioEventEmitter eventEmitter_fall2D;
    /// <summary>
    /// Cap on the magnitude fed into the fall emitters' velocity parameter.
    /// </summary>
    [SerializeField]
    private float fallSoundMaxValue = 20;

    /// <summary>
    /// Damage is baseFallDamage + duration² × fallDamageMultiplier, capped at maxFallDamage. With
    /// these defaults, the shortest counted fall of 1.4 s gives 15 + 1.96 × 20 = 54.2, which is
    /// capped to 50.
    /// </summary>
    [SerializeField]
    private float fallDamageMultiplier = 20;
    [SerializeField]
    private float minimumFallDuration = 1.4f;
    [SerializeField]
    private float baseFallDamage = 15;
    [SerializeField]
    private float maxFallDamage = 50;

    /// <summary>
    /// Created and attached to this transform in Start, and stopped in OnDestroy.
    /// </summary>
    private EventInstance eventInstance_jump;
    private EventInstance eventInstance_land;

    private string defaultWalkSound;

    /// <summary>
    /// Shared by the footstep and swim sounds. It is in raft-local space while parented to the
    /// locked pivot and in world space otherwise.
    /// </summary>
    private Vector3 lastPlayedFootstepPos;
    private float currentFallDuration = 0;

    private WaterCamera waterCamera;

    [HideInInspector]
    public CharacterController controller;

    /// <summary>
    /// Velocity that does not come from input: gravity and jumps on y, and knockback, slipping or
    /// launches on x and z. Each local frame x and z are clamped, damped toward zero and added to
    /// moveDirection. On ground, y is copied into moveDirection.y.
    /// </summary>
    public Vector3 externalVelocity;
    public float externalVelocityGroundedDamping = 1;
    public float externalVelocityWaterDamping = 2;

    /// <summary>
    /// Scales how much the input direction adds while external velocity is active. Update uses it
    /// in both ground and water modes: extra = normalized input × |externalVelocity| × this value.
    /// </summary>
    public float externalVelocityGroundControll = 0.1f;
    public float externalVelocityWaterControll = 0.2f;
    /// <summary>
    /// Per-axis clamps on horizontal external velocity in water and on default ground.
    /// </summary>
    public float maxExternalWaterVelocity;
    public float maxExternalGroundedVelocity;

    /// <summary>
    /// True for jumpCooldown seconds after a jump. This suppresses the downward slope snapping that
    /// would otherwise pull a fresh jump back onto the ground.
    /// </summary>
    [SerializeField]
    private bool recentlyJumped;
    /// <summary>
    /// While above zero, touching ground neither clears the horizontal external velocity nor resets
    /// the vertical one. This lets a launch survive its first frames near the ground.
    /// </summary>
    private float resetVelocityOnGroundedTimer = 0;

    private Transform camTransform;
    /// <summary>
    /// Taken from GameManager. Parenting under it is what HasRaftAsParent tests, and positions
    /// received from the network can be local to it.
    /// </summary>
    private Transform lockedPivot;

    [HideInInspector]
    public WaterFloatOxygenBounds waterFloatDravelin;

    /// <summary>
    /// Pivot position recorded in Awake, before any crouch offset. It is the base for the crouch
    /// camera target and for ResetPlayerPivotToOriginal.
    /// </summary>
    private Vector3 originalPlayerPivotPosition;

    /// <summary>
    /// When true, networkPosition is a local position under lockedPivot rather than a world
    /// position.
    /// </summary>
    private bool networkPositionIsLocalLockedPivot;
    private Vector3 networkPosition;
    private float networkRotationY;
    private float networkRotationX;

    /// <summary>
    /// True only when the immediate parent is lockedPivot. A missing parent gives false.
    /// </summary>
    public bool HasRaftAsParent
    {
        get
        {
            if (transform == null || transform.parent == null)
            {
                return false;
            }

            return transform.parent == lockedPivot;
        }
    }

    private Network_Player playerNetwork;

    /// <summary>
    /// Filled by the sphere cast at the start of each local Update. On a miss its collider is null,
    /// which the rest of the class reads as nothing underneath.
    /// </summary>
    private RaycastHit groundRaycastHit;
    public SubmersionState SubmersionState
    {
        get { return submersionState; }
    }
    private bool autoRun;
    private Settings settings;
    private bool runToggled;
    public bool climbing;
    public bool crouching;
    public Transform ladder;
    public PlayerStats playerStats;
    public Terrain_GroundRaycaster terrainRaycaster;
    /// <summary>
    /// Uncrouched collider height recorded in Awake. The crouch height and center are always
    /// derived from it, so repeated crouching does not shrink the collider further.
    /// </summary>
    private float originalControllerColliderHeight;

    /// <summary>
    /// The setter writes through to the animator, so it needs playerNetwork, which Awake assigns.
    /// </summary>
    public float GroundVelocityModifier
    {
        get
        {
            return groundVelocityModifier;
        }

        set
        {
            groundVelocityModifier = value;

            playerNetwork.Animator.anim.SetFloat("GroundVelocityModifier", groundVelocityModifier);
        }
    }

    public float WaterVelocityModifier
    {
        get
        {
            return waterVelocityModifier;
        }

        set
        {
            waterVelocityModifier = value;

            playerNetwork.Animator.anim.SetFloat("WaterVelocityModifier", waterVelocityModifier);
        }
    }
    public bool IsMovementFree
    {
        get
        {
            return isMovementFree;
        }

        set
        {
            isMovementFree = value;
        }
    }
    /// <summary>
    /// In water, climbing or with movement locked, HandleFalling keeps the fall timer at zero, so
    /// these states never cause fall damage.
    /// </summary>
    public bool IsNotFreeFalling
    {
        get
        {
            return controllerType == ControllerType.Water || climbing || !IsMovementFree;
        }
    }

    /// <summary>
    /// Measured from the transform position to the sphere-cast hit point. It returns float.MaxValue
    /// when nothing was hit, so any "closer than" test fails.
    /// </summary>
    public float DistanceToObstructionUnderneath
    {
        get
        {
            if (HasObstructionUnderneath)
            {
                return Vector3.Distance(transform.position, groundRaycastHit.point);
            }
            else
            {
                return float.MaxValue;
            }
        }
    }

    public bool HasObstructionUnderneath
    {
        get
        {
            return groundRaycastHit.collider != null;
        }
    }

    /// <summary>
    /// True when the camera is above water or the player is inside an oxygen region.
    /// </summary>
    public bool IsWithinOxygen
    {
        get
        {
            return SubmersionState == SubmersionState.None || waterFloatDravelin.HasOxygenRegion;
        }
    }

    #region Unity Functions
    /// <summary>
    /// Caches sibling components and records the original collider height and pivot position before
    /// anything changes them. It also hooks ladder detaching to death.
    /// </summary>
    private void Awake()
    {
        playerNetwork = GetComponent<Network_Player>();
        waterFloatDravelin = GetComponent<WaterFloatOxygenBounds>();
        controller = GetComponent<CharacterController>();
        playerStats = GetComponent<PlayerStats>();

        playerStats.OnDeath += DeattachFromLadders;

        originalControllerColliderHeight = controller.height;
        originalPlayerPivotPosition = playerNetwork.playerPivot.localPosition;
        defaultWalkSound = eventEmitter_footstep.Event;
    }

    /// <summary>
    /// Needs Network_Player's camera, so it runs after Awake. The local player hears the 2D fall
    /// emitter and remote players the 3D one.
    /// </summary>
    void Start()
    {
        camTransform = playerNetwork.CameraTransform;

        // lockedPivot stays null without a GameManager. SetCorrectGroundParent tries to fetch it
        // again later.
        if (SingletonGeneric<GameManager>.Singleton != null)
        {
            lockedPivot = SingletonGeneric<GameManager>.Singleton.lockedPivot;
        }

        waterCamera = playerNetwork.CameraTransform.GetComponent<WaterCamera>();

        if (playerNetwork.IsLocalPlayer)
        {
            Helper.SetCursorVisibleAndLockState(false, CursorLockMode.Locked);
        }

        if (playerNetwork.IsLocalPlayer)
        {
            eventEmitter_fall2D.Play();
        }
        else
        {
            eventEmitter_fall3D.Play();
        }

        eventInstance_jump = RuntimeManager.CreateInstance(eventRef_Jump);
        eventInstance_land = RuntimeManager.CreateInstance(eventRef_LandGround);

        // Both instances follow the transform, offset one unit downward.
        RuntimeManager.AttachInstanceToGameObject(eventInstance_land, transform, -Vector3.up, false);
        RuntimeManager.AttachInstanceToGameObject(eventInstance_jump, transform, -Vector3.up, false);
        lastPlayedFootstepPos = transform.position;
        settings = ComponentManager<Settings>.Value;
    }

    /// <summary>
    /// Local players are simulated here from input. Remote players are interpolated toward network
    /// state. Crouch sizing, death handling and rotation then apply to both.
    /// </summary>
    void Update()
    {
        if (playerNetwork.IsLocalPlayer)
        {
            // Radius 0.5, aimed straight down, long enough to clear 100 units plus the highest
            // buildable block. Triggers are ignored.
            Physics.SphereCast(transform.position, 0.5f, -Vector3.up, out groundRaycastHit, 100 + BlockCreator.MaxHeight, (int)LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore);
            // The water surface is the oxygen region's surface when one exists. Otherwise it is
            // waterFloatDravelin.PrevYPos.
            float surfacePointY = 0;
            if (waterFloatDravelin.HasOxygenRegion)
            {
                surfacePointY = waterFloatDravelin.oxygenRegionComponent.SurfacePointY;
            }
            else
            {
                surfacePointY = waterFloatDravelin.PrevYPos;
            }

            float cameraHeight = playerNetwork.Camera.transform.position.y;

            // Order matters. Camera above the surface sets None. Being within oxygen sets None
            // again. Camera at or below the surface with no oxygen region sets Full, and that last
            // call is the only one that can switch to water control. The second argument is false
            // when cheats are on and the flight camera is enabled, so a flight camera underwater
            // does not start swimming.
            if (cameraHeight > surfacePointY)
            {
                CameraSubmersionChanged(SubmersionState.None, Cheat.UseCheats == false || playerNetwork.flightCamera.enabled == false);
            }
            if (IsWithinOxygen)
            {
                CameraSubmersionChanged(SubmersionState.None, false);
            }

            if (cameraHeight <= surfacePointY && !waterFloatDravelin.HasOxygenRegion)
            {
                CameraSubmersionChanged(SubmersionState.Full, Cheat.UseCheats == false || playerNetwork.flightCamera.enabled == false);
            }

            // Movement is only simulated while alive. Dead bodies are handled further down.
            if (!playerNetwork.PlayerScript.IsDead)
            {
                // Counted down and clamped at zero, so the exact == 0 test in GroundControll can
                // match.
                if (resetVelocityOnGroundedTimer > 0)
                {
                    resetVelocityOnGroundedTimer = Mathf.Clamp(resetVelocityOnGroundedTimer - Time.deltaTime, 0, float.MaxValue);
                }

                // The terrain raycaster runs only on ground control with something underneath.
                // Otherwise it is reset so terrain friction does not linger in water or midair.
                if (controllerType == ControllerType.Ground && groundRaycastHit.collider != null)
                {
                    terrainRaycaster.DoRay();
                }
                else
                {
                    terrainRaycaster.Reset();
                }

                if (controllerType == ControllerType.Ground)
                {
                    GroundControll(groundRaycastHit);

                    // On slippery terrain, a fraction of the input movement becomes sliding. For
                    // example, horizontal moveDirection (3,0,0) with movementDeduction 0.5 keeps
                    // 1.5 of direct motion, and 1.5 × slipperynessMagnitude × deltaTime is added
                    // to external velocity. That is then clamped and damped with the terrain's own
                    // limits.
                    if (terrainRaycaster.IsCurrentTerrainIDUsingCustomFriction())
                    {
                        SO_TerrainType currentTerrainType = terrainRaycaster.CurrentTerrainType;

                        Vector3 deduction = moveDirection.XZOnly() * currentTerrainType.movementDeduction;

                        moveDirection -= deduction;
                        AddExternalVelocity(deduction * currentTerrainType.slipperynessMagnitude * Time.deltaTime);

                        ClampExternalVelocity(currentTerrainType.maxExternalVelocity);
                        externalVelocity.x = Mathf.MoveTowards(externalVelocity.x, 0, currentTerrainType.externalVelocityGroundedDamping * Time.deltaTime);
                        externalVelocity.z = Mathf.MoveTowards(externalVelocity.z, 0, currentTerrainType.externalVelocityGroundedDamping * Time.deltaTime);
                    }
                    else
                    {
                        // Ordinary ground uses the class-wide clamp and damping.
                        ClampExternalVelocity(maxExternalGroundedVelocity);
                        externalVelocity.x = Mathf.MoveTowards(externalVelocity.x, 0, externalVelocityGroundedDamping * Time.deltaTime);
                        externalVelocity.z = Mathf.MoveTowards(externalVelocity.z, 0, externalVelocityGroundedDamping * Time.deltaTime);
                    }
                }
                else if (controllerType == ControllerType.Water)
                {
                    WaterControll();

                    ClampExternalVelocity(maxExternalWaterVelocity);
                    externalVelocity.x = Mathf.MoveTowards(externalVelocity.x, 0, externalVelocityWaterDamping * Time.deltaTime);
                    externalVelocity.z = Mathf.MoveTowards(externalVelocity.z, 0, externalVelocityWaterDamping * Time.deltaTime);
                }

                // Horizontal external velocity is added to the frame's motion, plus an extra push
                // along the input direction. The extra uses the full magnitude, including y. For
                // example, an external speed of 4 with control 0.1 and forward input adds 0.4
                // forward.
                if (externalVelocity.XZOnly() != Vector3.zero)
                {
                    Vector3 movement = ((moveDirection.XZOnly().normalized) * (externalVelocity.magnitude * externalVelocityGroundControll));
                    moveDirection += (externalVelocity.XZOnly() + movement);
                }

                // moveDirection is a per-second velocity, so it is scaled by the frame time here.
                controller.Move(moveDirection * Time.deltaTime);

                // Runs after Move so it sees the collision data this Move produced.
                HandleSlopes();
            }

            // When the game mode disables fall damage, HandleFalling is skipped entirely and no
            // fall time accumulates.
            if (GameModeValueManager.GetCurrentGameModeValue().playerSpecificVariables.recieveFallDamage)
            {
                HandleFalling();
            }
        }
        else
        {
            // Recorded so movement and vertical speed can be derived from this frame's
            // interpolation.
            Vector3 posBeforeMovement = transform.position;

            // Interpolation is skipped while the player is sleeping, being carried, attached or
            // with movement locked. In those states the player is positioned elsewhere.
            if (playerNetwork.BedComponent != null && !playerNetwork.BedComponent.Sleeping && playerNetwork.RessurectComponent != null && !playerNetwork.RessurectComponent.BeingCarried && playerNetwork.PlayerNetworkManager && !playerNetwork.PlayerNetworkManager.IsAttached && isMovementFree)
            {
                if (!playerNetwork.PlayerScript.IsDead)
                {
                    // LerpAngle takes the short way across the 0/360 wrap, for example from 359 to
                    // 1.
                    float smoothedRotation = Mathf.LerpAngle(transform.eulerAngles.y, this.networkRotationY, Time.deltaTime * network_rotationLerpSpeed);
                    transform.eulerAngles = new Vector3(transform.eulerAngles.x, smoothedRotation, transform.eulerAngles.z);

                    // Pitch is applied to the pivot only while swimming. On ground the pivot is
                    // reset to its original pose.
                    if (controllerType == ControllerType.Water)
                    {
                        Vector3 lookRot = playerNetwork.playerPivot.eulerAngles;
                        lookRot.x = Mathf.LerpAngle(lookRot.x, networkRotationX, Time.deltaTime * network_rotationLerpSpeed);
                        playerNetwork.playerPivot.eulerAngles = lookRot;
                    }
                    else
                    {
                        ResetPlayerPivotToOriginal();
                    }
                }

                // The parent is set before the position is applied, so networkPosition is read in
                // the matching local or world space.
                if (networkPositionIsLocalLockedPivot)
                {
                    transform.SetParentSafe(lockedPivot);
                }
                else if (!networkPositionIsLocalLockedPivot)
                {
                    transform.SetParentSafe(null);
                }

                if (networkPositionIsLocalLockedPivot)
                {
                    // A target more than 10 units away is snapped to instead of lerped, which
                    // avoids a long visible slide after a teleport.
                    if (Vector3.Distance(transform.localPosition, networkPosition) > 10)
                    {
                        transform.localPosition = networkPosition;
                    }

                    transform.localPosition = Vector3.Lerp(transform.localPosition, networkPosition, Time.deltaTime * network_movementLerpSpeed);
                }
                else
                {
                    if (Vector3.Distance(transform.position, networkPosition) > 10)
                    {
                        transform.position = networkPosition;
                    }

                    transform.position = Vector3.Lerp(transform.position, networkPosition, Time.deltaTime * network_movementLerpSpeed);
                }
            }

            // A grounded remote player has its vertical animation velocity cleared.
            if (controller.isGrounded)
            {
                playerNetwork.Animator.animTargetVelocity.y = 0f;
                playerNetwork.Animator.anim.SetFloat("VelocityY", 0);
            }

            // A remote player's moving state comes from actual displacement, since no input exists
            // for it here.
            float posMag = (transform.position - posBeforeMovement).magnitude;
            moving = posMag > moveMagLimit;

            SetGroundMaterial();

            HandleFootstepSound();
            // Vertical displacement × 10 approximates vertical speed. For example, a drop of 0.5
            // in one frame gives -5, which becomes a fall parameter of 5.
            HandleFallSound((transform.position.y - posBeforeMovement.y) * 10f);
            HandleSwimSound();
        }

        // Runs for every player. Remote crouching comes from SetNetworkProperties.
        controller.height = crouching ? originalControllerColliderHeight / crouchHeight : originalControllerColliderHeight;
        controller.center = crouching ? new Vector3(0, -originalControllerColliderHeight / (crouchHeight * 2), 0) : Vector3.zero;

        if (playerNetwork.IsLocalPlayer)
        {
            // This local copy shadows the field: it becomes the crouched target, while the field
            // stays the standing target.
            Vector3 originalPlayerPivotPosition = this.originalPlayerPivotPosition;

            // Third-person models lower the pivot by only 0.05 when crouching. First person lowers
            // it by crouchHeightCamera.
            if (playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel)
            {
                originalPlayerPivotPosition.y -= 0.05f;
            }
            else
            {
                originalPlayerPivotPosition.y -= crouchHeightCamera;
            }

            Vector3 targetPos = crouching ? originalPlayerPivotPosition : this.originalPlayerPivotPosition;

            // Moves at crouchSpeed units per second, so the camera eases between standing and
            // crouched heights.
            playerNetwork.playerPivot.localPosition = Vector3.MoveTowards(playerNetwork.playerPivot.localPosition, targetPos, Time.deltaTime * crouchSpeed);
        }

        if (playerNetwork.PlayerScript.IsDead)
        {
            if (playerNetwork.IsLocalPlayer)
            {
                RaycastHit hit;
                // A dead body looks one unit below itself for something to rest on.
                bool hasObstruction = Physics.Raycast(transform.position, Vector3.down, out hit, 1, (int)LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore);
                if (hasObstruction)
                {
                    // A body resting on the raft layer is parented to the locked pivot so it rides
                    // along. On other ground it is unparented. In both cases it is then frozen
                    // with the controller disabled.
                    if (Helper.ObjectIsOnLayer(hit.transform.gameObject, LayerMasks.MASK_GroundMask_Raft))
                    {
                        if (!HasRaftAsParent)
                        {
                            transform.SetParent(lockedPivot);
                        }
                    }
                    else
                    {
                        if (transform.parent != null)
                        {
                            transform.SetParent(null);
                        }
                    }
                    waterFloatDravelin.setToSurface = false;

                    IsMovementFree = false;
                    controller.enabled = false;
                    externalVelocity = Vector3.zero;
                }
                else
                {
                    // With nothing below, the body is unparented. It floats to the surface if it
                    // is in water and did not die underwater.
                    if (transform.parent != null)
                    {
                        transform.SetParent(null);
                    }

                    waterFloatDravelin.setToSurface = controllerType == ControllerType.Water && !playerNetwork.PlayerScript.diedUnderWater;

                    // Gravity is applied through externalVelocity.y only when the body is neither
                    // floating nor died underwater. Otherwise it is frozen in place.
                    if (waterFloatDravelin.setToSurface == false && playerNetwork.PlayerScript.diedUnderWater == false)
                    {
                        IsMovementFree = true;
                        controller.enabled = true;
                        externalVelocity.y -= gravity * Time.deltaTime;
                        controller.Move(Vector3.up * externalVelocity.y * Time.deltaTime);
                    }
                    else
                    {
                        IsMovementFree = false;
                        controller.enabled = false;
                        externalVelocity = Vector3.zero;
                    }
                }

                playerNetwork.Animator.anim.SetBool("InAir", !hasObstruction);
            }

            // Runs for remote players too, so their dead bodies show the water pose.
            playerNetwork.Animator.anim.SetBool("InWater", controllerType == ControllerType.Water);
        }

        HandleRotationOfPlayer();
    }

    /// <summary>
    /// Stops the two event instances created in Start, using immediate stop mode.
    /// </summary>
    void OnDestroy()
    {
        eventInstance_jump.stopReleaseClear(FMOD.Studio.STOP_MODE.IMMEDIATE);
        eventInstance_land.stopReleaseClear(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    /// <summary>
    /// Clears auto-run so the player does not resume running when re-enabled.
    /// </summary>
    private void OnDisable()
    {
        autoRun = false;
    }

    /// <summary>
    /// Re-applied on every physics step inside a trigger tagged "Ladder". Leaving the trigger, or
    /// death, detaches.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Ladder")
        {
            climbing = true;
            ladder = other.transform;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Ladder")
        {
            DeattachFromLadders();
        }
    }
    /// <summary>
    /// Called during controller.Move, so the last contact of the frame wins. normal.y is the cosine
    /// of the slope angle, which is what the angle checks compare.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        currentGroundAngle = hit.normal.y;
        groundAngle = hit.normal.normalized;
        groundPoint = hit.point;
    }
    #endregion
    /// <summary>
    /// Ignored for remote players. The subscriber event fires only on a real state change. The
    /// controller switch is attempted on every call with setControllerType true, but only Full does
    /// anything: it switches to water unless the player is climbing. Returning to ground is done by
    /// WaterControll.
    /// </summary>
    public void CameraSubmersionChanged(SubmersionState state, bool setControllerType)
    {
        if (!playerNetwork.IsLocalPlayer)
        {
            return;
        }

        if (submersionState != state)
        {
            if (state == SubmersionState.Partial)
            {
                state = SubmersionState.Full;
            }

            submersionState = state;

            if (CameraSubmersionAction != null)
            {
                CameraSubmersionAction(submersionState);
            }
        }

        if (setControllerType)
        {
            switch (submersionState)
            {
                case SubmersionState.None:
                case SubmersionState.Partial:
                    break;
                case SubmersionState.Full:
                    if (!climbing)
                    {
                        SwitchControllerType(ControllerType.Water);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Stores interpolation targets that Update applies over later frames. It also mirrors discrete
    /// events: a jump sound for each "Jump" trigger while on ground, the landing sound, crouch
    /// state and a binary MoveSpeed.
    /// </summary>
    public void SetNetworkProperties(Message_Player_Update msg)
    {
        var group = msg.AnimationVelocity;

        if (playerNetwork.Animator != null)
        {
            if (group.x != 0 || group.z != 0)
            {
                playerNetwork.Animator.anim.SetFloat("MoveSpeed", 1);
            }
            else
            {
                playerNetwork.Animator.anim.SetFloat("MoveSpeed", 0);
            }
        }

        this.networkPosition = msg.Position;
        this.networkRotationX = msg.RotationX;
        this.networkRotationY = msg.RotationY;
        this.networkGrounded = msg.ControllerIsGrounded;

        // The controller type is switched before RaftAsParent is stored. SwitchControllerType
        // reads the current parent, not the new flag.
        if (controllerType != msg.ControllerType)
        {
            SwitchControllerType(msg.ControllerType);
        }
        this.networkPositionIsLocalLockedPivot = msg.RaftAsParent;

        if (controllerType == ControllerType.Ground)
        {
            for (int i = 0; i < msg.anim_triggers.Length; i++)
            {
                if (msg.anim_triggers[i] == "Jump")
                {
                    RuntimeManager.PlayOneShot(eventRef_Jump, transform.position);
                }
            }
        }

        if (msg.Anim_JustLanded)
        {
            eventInstance_land.start();
        }

        crouching = msg.Anim_Crouching;
    }

    /// <summary>
    /// Sets only the target. A remote Update still snaps to it or lerps toward it.
    /// </summary>
    public void SetNetworkPosition(Vector3 position)
    {
        this.networkPosition = position;
    }

    /// <summary>
    /// Does nothing if playerNetwork or its pivot is missing.
    /// </summary>
    public void ResetPlayerPivotToOriginal()
    {
        if (playerNetwork != null && playerNetwork.playerPivot != null)
        {
            playerNetwork.playerPivot.localPosition = originalPlayerPivotPosition;
            playerNetwork.playerPivot.localEulerAngles = Vector3.zero;
        }
    }

    /// <summary>
    /// Does nothing while lockedPivot is null.
    /// </summary>
    public void ParentPlayerToLockedPivot()
    {
        if (this.transform != null && this.lockedPivot != null)
        {
            this.transform.SetParentSafe(this.lockedPivot);
        }
    }

    /// <summary>
    /// Replaces the velocity. The grounded-reset timer is raised only by positive values, so
    /// passing 0 leaves any running timer untouched.
    /// </summary>
    public void SetExternalVelocity(Vector3 velocity, float resetVelocityOnGroundedTimer = 0)
    {
        this.externalVelocity = velocity;

        if (resetVelocityOnGroundedTimer > 0)
        {
            this.resetVelocityOnGroundedTimer = resetVelocityOnGroundedTimer;
        }
    }

    /// <summary>
    /// Same timer rule as SetExternalVelocity, but adds to the current velocity.
    /// </summary>
    public void AddExternalVelocity(Vector3 velocity, float resetVelocityOnGroundedTimer = 0)
    {
        this.externalVelocity += velocity;

        if (resetVelocityOnGroundedTimer > 0)
        {
            this.resetVelocityOnGroundedTimer = resetVelocityOnGroundedTimer;
        }
    }

    public void ResetExternalVelocity()
    {
        this.externalVelocity = Vector3.zero;
        this.resetVelocityOnGroundedTimer = 0;
    }

    /// <summary>
    /// Ignored when the type is unchanged or the player is being carried. Entering water is also
    /// refused while parented to the raft, returning before the assignment so the type stays
    /// Ground. Both directions play the LandWater sound. Splash particles play only for remote
    /// players.
    /// </summary>
    public void SwitchControllerType(ControllerType newType)
    {
        if (newType == this.controllerType)
        {
            return;
        }
        if (playerNetwork.RessurectComponent.BeingCarried)
        {
            return;
        }

        switch (newType)
        {
            case ControllerType.Ground:
                waterFloatDravelin.setToSurface = false;

                if (playerNetwork.IsLocalPlayer)
                {
                    playerNetwork.cameraBobAnimator.SetBool("InWater", false);
                }

                playerNetwork.Animator.anim.SetBool("InWater", false);

                // Remote players have their swim pitch cleared when leaving water, because Update
                // stops lerping it on ground.
                if (!playerNetwork.IsLocalPlayer)
                {
                    Vector3 lookRot = playerNetwork.playerPivot.eulerAngles;
                    lookRot.x = 0;
                    playerNetwork.playerPivot.eulerAngles = lookRot;
                }

                RuntimeManager.PlayOneShot(eventRef_LandWater, transform.position);

                if (!playerNetwork.IsLocalPlayer)
                {
                    ParticleManager.PlaySystem("WaterSplash_Player", transform.position, true);
                }
                break;
            case ControllerType.Water:
                if (HasRaftAsParent)
                {
                    return;
                }

                // Entering water cancels crouching, stops horizontal external velocity and
                // silences the fall sounds.
                crouching = false;

                externalVelocity.x = externalVelocity.z = 0;

                if (playerNetwork.IsLocalPlayer)
                {
                    playerNetwork.cameraBobAnimator.SetBool("InWater", true);
                }

                playerNetwork.Animator.anim.SetBool("InWater", true);
                playerNetwork.Animator.anim.SetBool("InAir", false);
                playerNetwork.Animator.anim.SetBool("Crouching", false);

                RuntimeManager.PlayOneShot(eventRef_LandWater, transform.position);

                eventEmitter_fall2D.SetParameter("velocity", 0);
                eventEmitter_fall3D.SetParameter("velocity", 0);

                if (!playerNetwork.IsLocalPlayer)
                {
                    ParticleManager.PlaySystem("WaterSplash_Player", transform.position, true);
                }
                break;
        }

        this.controllerType = newType;
    }

    /// <summary>
    /// Keeps the body upright. Remote and third-person players always have local pitch and roll
    /// zeroed. Local first-person players on ground have world pitch and roll zeroed, or local ones
    /// while aiming a placeable or ziplining. They are left untouched while being carried or dead.
    /// In water nothing is forced, so the body can tilt.
    /// </summary>
    public void HandleRotationOfPlayer()
    {
        if (!playerNetwork.IsLocalPlayer || playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel)
        {
            transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            return;
        }

        if (controllerType == ControllerType.Ground)
        {
            if (playerNetwork.BlockCreator.aimingWithPlaceable || playerNetwork.Animator.IsInFullBodyAnimation(PlayerFullBodyAnimation.Ziplining_4))
            {
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
            }
            else
            {
                if (!playerNetwork.RessurectComponent.BeingCarried && !Player.LocalPlayerIsDead)
                    transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            }
        }
    }

    public void ResetFallDuration()
    {
        this.currentFallDuration = 0;
    }

    /// <summary>
    /// lockedPivot is fetched here if Start could not get it.
    /// </summary>
    public void SetCorrectGroundParent(RaycastHit groundHit)
    {
        if (this.lockedPivot == null && SingletonGeneric<GameManager>.Singleton != null)
        {
            this.lockedPivot = SingletonGeneric<GameManager>.Singleton.lockedPivot;
        }

        bool raycastHitGround = false;
        bool groundIsNonRaft = false;

        if (groundHit.collider != null)
        {
            raycastHitGround = true;
            groundIsNonRaft = Helper.ObjectIsOnLayer(groundHit.transform.gameObject, LayerMasks.MASK_GroundMask_NonRaft);

            // Within 0.4 of the ground, with no timer running and no slippery terrain, horizontal
            // external velocity is cleared, so knockback stops on landing.
            if (groundHit.distance < 0.4f && this.resetVelocityOnGroundedTimer <= 0 && !terrainRaycaster.IsCurrentTerrainIDUsingCustomFriction())
            {
                this.externalVelocity.x = this.externalVelocity.z = 0;
            }

            // Any ground outside the non-raft layers counts as raft and parents the player under
            // lockedPivot.
            if (!groundIsNonRaft)
            {
                if (transform.parent == null || !HasRaftAsParent)
                {
                    transform.SetParent(this.lockedPivot);
                }
            }
        }

        // && binds tighter than ||. The player is unparented either when nothing was hit, the
        // controller is not grounded and a parent exists, or when the hit ground is non-raft.
        if (!raycastHitGround && !controller.isGrounded && transform.parent != null || raycastHitGround && groundIsNonRaft)
        {
            transform.SetParent(null);
        }
    }

    /// <summary>
    /// Also runs on death through the OnDeath hook, so a dead player does not keep climbing.
    /// </summary>
    public void DeattachFromLadders()
    {
        climbing = false;
        ladder = null;
    }

    /// <summary>
    /// Adds a downhill push on slippery terrain and keeps the controller glued to ground while
    /// walking down slopes.
    /// </summary>
    private void HandleSlopes()
    {
        if (controllerType == ControllerType.Ground)
        {
            Debug.DrawRay(groundPoint, groundAngle, Color.magenta);
            if (terrainRaycaster.IsCurrentTerrainIDUsingCustomFriction())
            {
                // Normal plus down leaves only the downhill component. Flat (0,1,0) gives zero,
                // while (0.5,0.87,0) gives (0.5,-0.13,0), which pushes toward +x down the slope.
                AddExternalVelocity((groundAngle + Vector3.down) * 1, 0);
            }

            // Just left the ground without jumping or climbing and not rising. A ray is cast down
            // from the transform position minus half the collider height.
            if (!climbing && !controller.isGrounded && !recentlyJumped)
            {
                if (externalVelocity.y <= 0)
                {
                    Vector3 origin = transform.position - Vector3.up * (controller.height / 2);
                    RaycastHit hit;
                    bool displacementHasObstruction = Physics.Raycast(origin, Vector3.down, out hit, downwardSlopeRayLength, (int)LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore);
                    Debug.DrawRay(origin, Vector3.down * downwardSlopeRayLength, !displacementHasObstruction ? Color.yellow : Color.red);

                    // Ground within downwardSlopeRayLength, but at least slopeMinDistance away, is
                    // stepped down to at once, so walking downhill does not become a series of
                    // small falls.
                    if (displacementHasObstruction && hit.distance >= slopeMinDistance)
                    {
                        controller.Move(Vector3.down * hit.distance);
                    }
                }
            }
            else if (terrainRaycaster.IsCurrentTerrainIDUsingCustomFriction() || transform.position.y > 2)
            {
                // On a surface too steep to count as valid, the player is moved down one unit plus
                // the normal × deltaTime. groundAngle is then cleared so one collision pushes only
                // once.
                if (this.currentGroundAngle <= minValidGroundAngle && !climbing && !recentlyJumped && groundAngle != Vector3.zero)
                {
                    controller.Move(Vector3.down + (groundAngle) * Time.deltaTime);

                    groundAngle = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// The timer grows every frame and is zeroed while not free-falling. Since landing also zeroes
    /// it, it measures the current airborne time.
    /// </summary>
    private void HandleFalling()
    {
        currentFallDuration += Time.deltaTime;

        if (IsNotFreeFalling)
        {
            ResetFallDuration();
        }


        if (controller.isGrounded)
        {
            OnHitGround();
        }
    }

    /// <summary>
    /// Falls shorter than minimumFallDuration deal nothing, and every landing restarts the timer.
    /// </summary>
    private void OnHitGround()
    {
        if (currentFallDuration >= minimumFallDuration)
        {
            CalculateFallDamage(currentFallDuration);
        }
        ResetFallDuration();
    }

    /// <summary>
    /// Damage grows with the square of the fall time, so doubling the time roughly quadruples the
    /// added damage before the cap.
    /// </summary>
    private void CalculateFallDamage(float p_fallDuration)
    {
        float fallDamage = baseFallDamage;

        fallDamage += p_fallDuration * p_fallDuration * fallDamageMultiplier;

        if (fallDamage > maxFallDamage) fallDamage = maxFallDamage;

        playerNetwork.Stats.Damage(fallDamage, transform.position, Vector3.up, EntityType.FallDamage, null);
    }

    /// <summary>
    /// Each axis is clamped separately, so a diagonal can exceed the value. With a value of 5,
    /// (5,0,5) has a length of about 7.07.
    /// </summary>
    private void ClampExternalVelocity(float value)
    {
        this.externalVelocity.x = Mathf.Clamp(externalVelocity.x, -value, value);
        this.externalVelocity.z = Mathf.Clamp(externalVelocity.z, -value, value);
    }

    /// <summary>
    /// The parameter is 2 on non-raft ground layers and 1 on other ground. Nothing changes when the
    /// ray misses.
    /// </summary>
    void SetGroundMaterial()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, groundRayLength, (int)LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore))
        {
            float index = Helper.ObjectIsOnLayer(hit.transform.gameObject, LayerMasks.MASK_GroundMask_NonRaft) ? 2 : 1;

            eventEmitter_footstep.SetParameter("material", index);
            eventInstance_jump.setParameterValue("material", index);
            eventInstance_land.setParameterValue("material", index);
        }
    }

    /// <summary>
    /// Called by name through Invoke in GroundControll, so renaming it breaks the jump cooldown.
    /// </summary>
    private void ResetJump()
    {
        recentlyJumped = false;
    }

    /// <summary>
    /// Only downward speed makes sound. Clamping to [-fallSoundMaxValue, 0] and taking the absolute
    /// value turns -30 into 20 and any upward value into 0.
    /// </summary>
    private void HandleFallSound(float velocity)
    {
        float parameterValue = Mathf.Abs(Mathf.Clamp(velocity, -fallSoundMaxValue, 0f));

        if (playerNetwork.IsLocalPlayer)
        {
            eventEmitter_fall2D.SetParameter("velocity", parameterValue);

        }
        else
        {
            eventEmitter_fall3D.SetParameter("velocity", parameterValue);
        }
    }

    /// <summary>
    /// Local players need the controller grounded. Remote players need either that or the network
    /// flag.
    /// </summary>
    private void HandleFootstepSound()
    {
        if (controllerType != ControllerType.Ground)
        {
            return;
        }

        if (playerNetwork.IsLocalPlayer)
        {
            if (!controller.isGrounded)
            {
                return;
            }
        }
        else
        {
            if (!controller.isGrounded && !this.networkGrounded)
            {
                return;
            }
        }

        // Raft-parented players measure steps in raft-local space, so the raft's own motion does
        // not produce footsteps.
        bool positionIsLocked = HasRaftAsParent;

        if (!moving)
        {
            lastPlayedFootstepPos = positionIsLocked ? transform.localPosition : transform.position;
            return;
        }
        else
        {
            Vector3 position = positionIsLocked ? transform.localPosition : transform.position;

            // Height is ignored by copying the last y, so only horizontal distance counts toward a
            // step.
            position.y = lastPlayedFootstepPos.y;

            float distance = Vector3.Distance(lastPlayedFootstepPos, position);
            float stepDistance = sprinting ? this.stepDistance * 1.5f : this.stepDistance;

            if (distance >= stepDistance)
            {
                lastPlayedFootstepPos = positionIsLocked ? transform.localPosition : transform.position;

                // The terrain parameter falls back to 0 when no terrain type is known.
                if (this.terrainRaycaster.CurrentTerrainType != null)
                {
                    eventEmitter_footstep.SetParameter("Terrain", this.terrainRaycaster.CurrentTerrainType.terrainWalkSoundID);
                }
                else
                {
                    eventEmitter_footstep.SetParameter("Terrain", 0);
                }

                eventEmitter_footstep.Play();
            }
        }
    }

    /// <summary>
    /// Measures full 3D distance in world space, so swimming up or down also produces strokes.
    /// </summary>
    private void HandleSwimSound()
    {
        if (controllerType != ControllerType.Water)
        {
            return;
        }

        if (!moving)
        {
            lastPlayedFootstepPos = transform.position;
            return;
        }
        else
        {
            Vector3 position = transform.position;

            float distance = Vector3.Distance(lastPlayedFootstepPos, position);

            if (distance >= swimStepDistance)
            {
                lastPlayedFootstepPos = transform.position;
                eventEmitter_swim.Play();
            }
        }
    }
    /// <summary>
    /// The toggle button flips auto-run, and any movement input cancels it in the same frame. While
    /// it is on, input is forced to straight forward and sprinting.
    /// </summary>
    private void HandleAutoRun(ref Vector3 input)
    {
        if (MyInput.GetButtonDown("AutoRun"))
        {
            this.autoRun = !autoRun;
        }

        if (input.x != 0 || input.z != 0)
        {
            this.autoRun = false;
        }

        if (autoRun)
        {
            input.x = input.y = 0;
            input.z = 1;

            this.sprinting = true;
        }
    }

    /// <summary>
    /// Per-second velocity built by GroundControll or WaterControll, adjusted by terrain and
    /// external velocity in Update, then passed to controller.Move.
    /// </summary>
    Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Keeps a small downward motion on every grounded frame so Move keeps touching the ground that
    /// isGrounded depends on.
    /// </summary>
    private float defaultCharacterGroundedFallSpeed = -0.1f;

    /// <summary>
    /// Local ground movement. It settles parenting and material, reads input, resolves crouch,
    /// jump, ladder and gravity, feeds animators and sounds, and leaves the result in
    /// moveDirection.
    /// </summary>
    private void GroundControll(RaycastHit groundHit)
    {
        SetCorrectGroundParent(groundHit);
        SetGroundMaterial();

        // A climbing flag without a ladder is cleared.
        if (climbing && ladder == null)
        {
            climbing = false;
        }

        // With run toggle enabled, the button flips a latch. Otherwise sprint is held.
        if (settings.controls.RunToggle)
        {
            if (MyInput.GetButtonDown("Sprint"))
            {
                runToggled = !runToggled;
            }
            sprinting = runToggled;
        }
        else
        {
            sprinting = MyInput.GetButton("Sprint");
        }

        Vector3 input = new Vector3(MyInput.GetAxis("Strafe"), 0, MyInput.GetAxis("Walk"));

        HandleAutoRun(ref input);

        moving = input != Vector3.zero;

        // Locked movement discards input after auto-run has been applied, so auto-run cannot move
        // a locked player.
        if (!IsMovementFree)
        {
            this.sprinting = false;
            input = Vector3.zero;
            moving = false;
            moveDirection = Vector3.zero;
        }

        // Crouch stays on while something is overhead. It ends only when the box cast up through
        // half the standing height finds nothing and the button is released. An obstruction also
        // blocks jumping.
        bool crouchInput = MyInput.GetButton("Crouch");
        if (crouchInput)
        {
            crouching = true;
        }
        bool hasCrouchObstruction = false;

        if (crouching)
        {
            RaycastHit hit;
            Vector3 origin = transform.position - (Vector3.up * 0.25f);

            hasCrouchObstruction = Physics.BoxCast(origin, Vector3.one / 8, Vector3.up, out hit, Quaternion.identity, originalControllerColliderHeight / 2, (int)LayerMasks.MASK_GroundMask, QueryTriggerInteraction.Ignore);
            Debug.DrawLine(transform.position, transform.position + (Vector3.up * (originalControllerColliderHeight / 2)), hasCrouchObstruction ? Color.red : Color.green, 1);

            if (!hasCrouchObstruction)
            {
                if (!crouchInput)
                {
                    crouching = false;
                }
            }
        }

        // Third person moves relative to the camera. First person moves relative to the body.
        // Climbing uses the camera so looking up the ladder counts as forward.
        if (playerNetwork.currentModel.thirdPersonSettings.ThirdPersonState)
        {
            moveDirection = camTransform.forward * input.z + camTransform.right * input.x;
        }
        else if (!climbing)
        {
            moveDirection = transform.right * input.x + transform.forward * input.z;
        }
        else
        {
            moveDirection = (camTransform.forward.normalized) * input.z + camTransform.right * input.x;
        }

        if (controller.isGrounded && !climbing)
        {
            // Landing faster than 4 units per second downward plays the land sound.
            if (externalVelocity.y < -4)
            {
                eventInstance_land.start();
                justLanded = true;
            }

            if (resetVelocityOnGroundedTimer == 0)
            {
                externalVelocity.y = defaultCharacterGroundedFallSpeed;
            }

            // Jumping needs free movement, headroom, and a surface flat enough or a position below
            // y = 2.
            if (IsMovementFree && !hasCrouchObstruction && (currentGroundAngle >= minValidGroundAngle || transform.position.y < 2) && MyInput.GetButton("Jump"))
            {
                this.recentlyJumped = true;

                playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_Jump, false);
                // CancelInvoke restarts the cooldown, so recentlyJumped always lasts jumpCooldown
                // from the latest jump.
                CancelInvoke("ResetJump");
                Invoke("ResetJump", jumpCooldown);
                externalVelocity.y = jumpSpeed;

                eventInstance_jump.start();
            }
        }
        else
        {
            externalVelocity.y -= gravity * Time.deltaTime;
        }

        // Climbing or noclip discards all external velocity, including gravity.
        if (climbing || playerNetwork.UsingNoclip)
        {
            externalVelocity = Vector3.zero;
        }

        // Converts the 0–360 euler pitch to a signed angle, so 350 becomes -10.
        float xAngForAnims = (camTransform.eulerAngles.x > 180) ? -(360 - camTransform.eulerAngles.x) : camTransform.eulerAngles.x;

        Vector4 animVelocity = Vector4.zero;
        // Strafe is mirrored while walking backwards.
        animVelocity.x = input.z < 0 ? -input.x : input.x;
        animVelocity.y = externalVelocity.y;
        animVelocity.z = input.z;

        // First person passes the signed pitch and the mouse-look limits to Helper.MapValue with a
        // -1..1 range. Third-person models get a fixed 0.2.
        animVelocity.w = !playerNetwork.currentModel.thirdPersonSettings.ThirdPersonModel ? animVelocity.w = Helper.MapValue(playerNetwork.PlayerScript.mouseLookYScript.minimumY, playerNetwork.PlayerScript.mouseLookYScript.maximumY, xAngForAnims, -1f, 1f) : 0.2f;

        // A zero modifier is skipped here and in the camera bob. Animation and bob keep their
        // unscaled values while move speed at 1198 still becomes zero.
        if (this.groundVelocityModifier != 0)
        {
            animVelocity *= groundVelocityModifier;
        }

        playerNetwork.Animator.anim.SetBool("InAir", !controller.isGrounded);

        playerNetwork.Animator.SetAnimVelocity(animVelocity);

        playerNetwork.Animator.anim.SetFloat("MoveSpeed", input.x != 0 || input.z != 0 ? 1 : 0);
        playerNetwork.Animator.anim.SetBool("Crouching", crouching);

        // Bad well-being or crouching overrides sprinting, using normal speed × the well-being
        // multiplier.
        float moveSpeed = this.sprinting ? this.sprintSpeed : this.normalSpeed;
        if (Stat_WellBeing.Factor == WellBeing.Bad || this.crouching)
        {
            moveSpeed = normalSpeed * Stat_WellBeing.groundSpeedMultiplier;
        }
        moveSpeed *= GroundVelocityModifier;

        if (this.climbing)
        {
            // Moving mostly along the ladder's forward axis (normalized local z above 0.75) with
            // forward or back input climbs upward. Holding Jump also climbs.
            if (Mathf.Abs(this.ladder.InverseTransformDirection(this.moveDirection).normalized.z) > 0.75f && this.moving && moveDirection.y >= -0.5f && input.z != 0)
            {
                this.moveDirection.y = 1;
            }

            if (MyInput.GetButton("Jump"))
            {
                this.moveDirection.y = 1;
            }
        }

        // Normalizing keeps diagonals from being faster. A climb direction such as (0,1,1) becomes
        // (0,0.707,0.707) × speed.
        moveDirection.Normalize();
        moveDirection *= moveSpeed;

        float cameraBobSpeed = 0;
        if (input == Vector3.zero)
        {
            cameraBobSpeed = 0.15f;
        }
        else
        {
            // Sprint bob runs at the speed ratio, which is 2 with the defaults.
            cameraBobSpeed = this.sprinting ? (sprintSpeed / normalSpeed) : 1f;
            if (Stat_WellBeing.Factor == WellBeing.Bad)
            {
                cameraBobSpeed *= Stat_WellBeing.groundSpeedMultiplier;
            }
            if (this.groundVelocityModifier != 0)
            {
                cameraBobSpeed *= groundVelocityModifier;
            }
        }

        playerNetwork.cameraBobAnimator.SetFloat("Speed", cameraBobSpeed);

        // Vertical speed is replaced after scaling, so gravity and jumps are not multiplied by
        // move speed.
        if (!climbing && !playerNetwork.UsingNoclip)
        {
            moveDirection.y = externalVelocity.y;
        }

        // Local players play footsteps and the fall sound here. The +5 offset means the fall sound
        // starts only below -5, so -12 gives 7.
        HandleFootstepSound();
        HandleFallSound(externalVelocity.y + 5);
    }

    /// <summary>
    /// Local swimming. The player leaves water on ladder contact, or at the surface when grounded
    /// or jumping.
    /// </summary>
    private void WaterControll()
    {
        if (climbing && ladder != null)
        {
            SwitchControllerType(ControllerType.Ground);
            return;
        }

        Vector3 input = new Vector3(MyInput.GetAxis("Strafe"), 0, MyInput.GetAxis("Walk"));

        HandleAutoRun(ref input);

        moving = input != Vector3.zero;

        // Uses the camera's forward, so looking up or down while pressing forward swims that way.
        moveDirection = (camTransform.forward.normalized) * input.z + camTransform.right * input.x;

        if (!IsMovementFree)
        {
            this.sprinting = false;
            input = Vector3.zero;
            moving = false;
            moveDirection = Vector3.zero;
        }

        // Leftover vertical speed from entering water decays toward zero. With deltaTime 0.02 and
        // a rate of 5, each frame keeps 90%, so 10 becomes 9. It snaps to zero below 0.1, and Jump
        // swims upward only after that.
        if (externalVelocity.y != 0)
        {
            externalVelocity.y = Mathf.Lerp(externalVelocity.y, 0, Time.deltaTime * this.stopGravitySpeed);
            if (Mathf.Abs(externalVelocity.y) <= 0.1f)
            {
                externalVelocity.y = 0;
            }
        }
        else if (MyInput.GetButton("Jump") && SubmersionState != SubmersionState.None && IsMovementFree)
        {
            moveDirection.y = 1;
            moving = true;
        }

        if (MyInput.GetButton("LeftControl") && IsMovementFree)
        {
            moveDirection.y = -1;
            moving = true;
        }

        // At the surface, landing on something or pressing Jump switches to ground. The jump from
        // water is 1.25 × jumpSpeed, so 8 becomes 10. Vertical motion above -0.5 is dropped, so
        // only deliberate diving keeps going down.
        if (SubmersionState == SubmersionState.None)
        {
            if (controller.isGrounded)
            {
                SwitchControllerType(ControllerType.Ground);
            }
            else if (MyInput.GetButtonDown("Jump") && IsMovementFree)
            {
                SwitchControllerType(ControllerType.Ground);
                externalVelocity.y = (jumpSpeed * 1.25f);
            }
            if (moveDirection.y > -0.5f)
            {
                moveDirection.y = 0;
            }
        }

        // Floats on the surface only while still in water with the camera above it, not diving and
        // with no vertical external velocity. After a switch to ground above, this becomes false.
        waterFloatDravelin.setToSurface = controllerType == ControllerType.Water && SubmersionState == SubmersionState.None && moveDirection.y >= 0 && externalVelocity.y == 0;

        playerNetwork.Animator.SetAnimVelocity(new Vector3(input.x, 0, input.z));

        float moveSpeed = this.swimSpeed;
        if (Stat_WellBeing.Factor == WellBeing.Bad)
        {
            moveSpeed = swimSpeed * Stat_WellBeing.swimSpeedMultiplier;
        }
        // The turbo swim cheat multiplies the base swim speed by 5 and replaces any well-being
        // reduction.
        if (Cheat.UseCheats && Cheat.TurboSwim && MyInput.GetButton("Sprint"))
        {
            moveSpeed = this.swimSpeed * 5f;
        }
        moveSpeed *= WaterVelocityModifier;

        moveDirection.Normalize();
        moveDirection *= moveSpeed;

        float cameraBobSpeed = 0;
        // Swimming bob runs slower (0.5) than idle bobbing (1), and only idle bob is reduced by
        // bad well-being.
        if (moving)
        {
            cameraBobSpeed = 0.5f;
        }
        else
        {
            cameraBobSpeed = 1f;
            if (Stat_WellBeing.Factor == WellBeing.Bad)
            {
                cameraBobSpeed *= Stat_WellBeing.swimSpeedMultiplier;
            }
        }

        playerNetwork.cameraBobAnimator.SetFloat("Speed", cameraBobSpeed);

        if (externalVelocity.y != 0)
        {
            moveDirection.y = externalVelocity.y;
        }

        // External velocity is folded into the swim velocity here, before Update applies its clamp
        // and damping.
        moveDirection += externalVelocity;
        HandleSwimSound();
    }
}
