/*
 * Moves a player along a zipline path and draws the preview while a new path is built. For the
 * local player, AttachToZipline picks the nearest point and a signed start speed. Update then runs
 * UpdateZiplineMovement each frame, stepping between point pairs held in a ZiplineMovementInfo
 * until a key or a collision calls DetachFromCurrentZipline, which keeps momentum and sends a
 * ZiplineDetach message. Remote copies mostly mirror visuals and parenting, through
 * AttachToZipline, DetachFromCurrentZiplineClient and UpdateZiplineClient. The preview reads and
 * writes static MeshPathBase state such as the obstruction flag and the slack settings.
 */
using FMODUnity;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class ZiplinePlayer : MonoBehaviour
{
    /// <summary>
    /// Raised during a local attach after the null and already-attached checks pass, before any
    /// state changes.
    /// </summary>
    public Action OnZiplineAttach;
    /// <summary>
    /// Raised at the start of every local detach call, even when no path is attached.
    /// </summary>
    public Action OnZiplineDeattach;

    [SerializeField]
    private AttachPlayer attachPlayerScript;
    [SerializeField]
    private GameObject ziplineTool;
    [SerializeField]
    private Transform ziplineToolPivot;
    /// <summary>
    /// Distance the player hangs from the path points, added along the path's up axis.
    /// </summary>
    [SerializeField]
    private float zipplineYOffset;
    [SerializeField]
    private float maxZiplineSpeed = 10;
    [SerializeField]
    private float ziplineSpeedDamping = 1;
    /// <summary>
    /// Acceleration range. The minimum applies on level or uphill sections, and downhill steepness
    /// picks a higher value.
    /// </summary>
    [SerializeField]
    private Interval_Float ziplineSpeedAcceleration = default;
    /// <summary>
    /// Bounds for MeshPathBase.TargetSlackSetting while dragging out a new path.
    /// </summary>
    [SerializeField]
    private Interval_Float ziplineSlackInterval = default;
    [SerializeField]
    private float ziplineSlackScrollSpeed = 10;
    [SerializeField]
    private float ziplineSlackKeyboardSpeed = 10;
    /// <summary>
    /// Interior preview points with blocking ground closer than this below them mark the path as
    /// obstructed.
    /// </summary>
    [SerializeField]
    private float minDistanceFromGround = 0.1f;

    /// <summary>
    /// Signed speed along the path: positive heads toward higher point indexes, negative toward
    /// lower ones. Its sign picks the target point each frame.
    /// </summary>
    [SerializeField]
    private float ziplineSpeed = 3;

    [SerializeField]
    private ParticleSystem particles_FP = default;
    [SerializeField]
    private ParticleSystem particles_TP = default;
    [SerializeField]
    private AnimationCurve particleEmissionCurve = default;

    [SerializeField]
    private StudioEventEmitterSustain eventEmitter_Zipline;
    [SerializeField, EventRef]
    private string eventRef_ZiplineImpact;

    private SoundManager soundManager;
    private CanvasHelper canvas;

    public bool drawGizmos;
    public LineRenderer buildZiplineRenderer;

    private MeshPath_Zipline ziplinePath;
    private ZiplineMovementInfo moveInfo;

    private Network_Player player;

    /// <summary>
    /// Player position in the path's local space; the world position is rebuilt from it every
    /// movement frame.
    /// </summary>
    private Vector3 localPlayerZiplinePosition;

    /// <summary>
    /// Scene pivot. When the zipline's parent is this pivot, the player is carried under it instead
    /// of having no parent.
    /// </summary>
    private Transform lockedPivot;

    /// <summary>
    /// Bounce cooldown flag, cleared by a bounce and set again 0.25 s later by ResetCanBounce.
    /// </summary>
    private bool canBounce;

    /// <summary>
    /// Created on first use and reused for the preview colors.
    /// </summary>
    private MaterialPropertyBlock mpbLinerenderer;

    /// <summary>
    /// The player counts as attached whenever a path is stored, on local and remote copies alike.
    /// </summary>
    public bool IsAttachedToZipline 
    { 
        get 
        { 
            return ziplinePath != null; 
        } 
    }
    private void Awake()
    {
        // Subscribes to the static event so the hotbar is restored when path building ends.
        MeshPathBase.OnFinishedCreatingMeshPath += OnFinishedCreatingMeshPath;
    }
    private void Start()
    {
        lockedPivot = GameManager.Singleton.lockedPivot;

        player = GetComponentInParent<Network_Player>();
        canvas = ComponentManager<CanvasHelper>.Value;
        soundManager = ComponentManager<SoundManager>.Value;

        ziplineTool.SetActiveSafe(false);

        // Only the local player reacts to camera-mode switches.
        if (player.IsLocalPlayer)
        {
            player.currentModel.thirdPersonSettings.OnThirdpersonStateChange += ThirdPersonStateChange;
        }
    }
    private void OnDrawGizmos()
    {
        if (drawGizmos)
        {
            if (IsAttachedToZipline)
            {
                Gizmos.color = Color.blue;
                // Blue marks the forward target point and red the backward one, both converted
                // from path-local to world space.
                Gizmos.DrawSphere(ziplinePath.transform.TransformPoint(moveInfo.forwardPosition), 0.1f);
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(ziplinePath.transform.TransformPoint(moveInfo.backwardPosition), 0.1f);
            }
        }
    }

    private void Update()
    {
        // Remote copies mirror state and never show the build preview.
        if (!player.IsLocalPlayer)
        {
            UpdateZiplineClient();

            if (buildZiplineRenderer.enabled)
            {
                buildZiplineRenderer.enabled = false;
            }
        }
        else
        {
            if (IsAttachedToZipline)
            {
                UpdateZiplineMovement();
                // The detach prompt is refreshed every attached frame.
                canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Zipline/Detach"), MyInput.Keybinds["Jump"].MainKey, 1, 0, true);

                if (MyInput.GetButtonDown("Cancel") || MyInput.GetButtonDown("Jump"))
                {
                    canvas.displayTextManager.HideDisplayTexts();
                    DetachFromCurrentZipline();
                }
            }
            else if (attachPlayerScript.carriedPlayer != null)
            {
                // The carrier still holds the player although no path is stored, so detaching
                // clears that leftover state.
                DetachFromCurrentZipline();
            }

            // Preview visibility follows the static building flag.
            if (buildZiplineRenderer.enabled != MeshPathBase.IsCreatingMeshPath)
                buildZiplineRenderer.enabled = MeshPathBase.IsCreatingMeshPath;

            if (buildZiplineRenderer.enabled)
            {
                MeshPathBase startBase = MeshPathBase.StartBase;
                MeshPathBase targetBase = MeshPathBase.CurrentlyAimedAtBase;
                Vector3 startPosition = startBase.connectPoint.position;
                // With no base aimed at, the preview ends 1.5 m ahead of the player on the
                // horizontal plane.
                Vector3 endPosition = (targetBase == null) ? player.transform.position + player.playerPivot.forward.XZOnly() * 1.5f : targetBase.connectPoint.position;

                float distance = Vector3.Distance(startPosition, endPosition);
                float maxDistance = startBase.pathPrefab.maxLength;

                bool isValidDistance = distance <= maxDistance;
                // Past the start base's maximum length, the end is pulled back onto the same line.
                // For example, a maximum of 20 with the aim 30 m away puts the end 20 m out; such
                // a path is still drawn but flagged as obstructed.
                if (!isValidDistance)
                {
                    endPosition = startPosition + (endPosition - startPosition).normalized * maxDistance;
                }
                List<Vector3> constructedPath = MeshPath.CreatePointsForPath(startPosition, endPosition, MeshPathBase.CurrentSlackSetting);

                buildZiplineRenderer.positionCount = constructedPath.Count;
                buildZiplineRenderer.SetPositions(constructedPath.ToArray());

                // Check for collisions of path
                if (isValidDistance)
                {
                    // An existing connection between these bases counts as obstructed before any
                    // physics check.
                    MeshPathBase.MeshPathCreationIsObstructed = MeshPath.DoesConnectionExist(startBase, targetBase);

                    if (!MeshPathBase.MeshPathCreationIsObstructed)
                    {
                        // Each segment is linecast against blocking layers, and points after the
                        // first must also have minDistanceFromGround of clear space below them.
                        for (int i = 0; i < (constructedPath.Count - 2); i++)
                        {
                            Vector3 currentPoint = constructedPath[i];
                            Vector3 nextPoint = constructedPath[i + 1];

                            if (Physics.Linecast(currentPoint, nextPoint, out RaycastHit hitinform, LayerMasks.MASK_Block, QueryTriggerInteraction.Ignore))
                            {
                                MeshPathBase.MeshPathCreationIsObstructed = true;
                                break;
                            }
                            else if (i > 0 && Physics.Raycast(currentPoint, Vector3.down, out RaycastHit hit, minDistanceFromGround, LayerMasks.MASK_Block, QueryTriggerInteraction.Ignore))
                            {
                                MeshPathBase.MeshPathCreationIsObstructed = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A path longer than the limit is always shown as blocked.
                    MeshPathBase.MeshPathCreationIsObstructed = true;
                }
                if (mpbLinerenderer == null)
                {
                    mpbLinerenderer = new MaterialPropertyBlock();
                }
                buildZiplineRenderer.GetPropertyBlock(mpbLinerenderer);
                // Both gradient colors turn red when obstructed and green otherwise, set through a
                // property block so the shared material is left unchanged.
                mpbLinerenderer.SetColor("_Color1", MeshPathBase.MeshPathCreationIsObstructed ? Color.red : Color.green);
                mpbLinerenderer.SetColor("_Color2", MeshPathBase.MeshPathCreationIsObstructed ? Color.red : Color.green);
                buildZiplineRenderer.SetPropertyBlock(mpbLinerenderer);
            }

            if (MeshPathBase.IsCreatingMeshPath)
            {
                // While building, the pointing animation is forced and the held item hidden every
                // frame.
                player.Animator.SetAnimation(PlayerAnimation.Index_1_Point);
                player.PlayerItemManager.HideItemInHand();
            }

            // Lerp Normal Slack Value

            if (MeshPathBase.IsCreatingMeshPath)
            {
                if (MeshPathBase.StartBase.isPathSlackModifyable)
                {
                    // Scroll input is scaled by ziplineSlackScrollSpeed and key input by
                    // ziplineSlackKeyboardSpeed, both per second, into one delta.
                    float scrollValue = Input.GetAxis("Mouse ScrollWheel") * ziplineSlackScrollSpeed * Time.deltaTime;

                    if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.UpArrow)) // Raise
                    {
                        scrollValue -= ziplineSlackKeyboardSpeed * Time.deltaTime;
                    }
                    else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetKey(KeyCode.DownArrow)) // Lower
                    {
                        scrollValue += ziplineSlackKeyboardSpeed * Time.deltaTime;
                    }
                    // The target is clamped to the slack interval. The current value then eases
                    // toward it, closing about 13% of the gap per frame at 60 fps (8 × 1/60).
                    MeshPathBase.TargetSlackSetting = Mathf.Clamp(MeshPathBase.TargetSlackSetting + scrollValue, ziplineSlackInterval.minValue, ziplineSlackInterval.maxValue);
                    MeshPathBase.CurrentSlackSetting = Mathf.Lerp(MeshPathBase.CurrentSlackSetting, MeshPathBase.TargetSlackSetting, Time.deltaTime * 8);
                }
                canvas.displayTextManager.ShowText(Helper.GetTerm(MeshPathBase.StartBase.termEndDraggingRope), MyInput.Keybinds["Cancel"].MainKey, 1, 0);

                // Aborting returns early, so particle emission is not updated this frame.
                if (MyInput.GetButtonDown("Cancel") || MyInput.GetButtonDown("RMB"))
                {
                    canvas.displayTextManager.HideDisplayTexts();
                    MeshPathBase.AbortCreatingMeshPath();
                    player.Inventory.hotbar.ReselectCurrentSlot();
                    return;
                }
            }
        }

        // Runs for both local and remote copies, unless building was aborted this frame.
        HandleParticleEmission();
    }
    /// <summary>
    /// Advances the local player one frame along the current segment. Speed changes by slope-based
    /// acceleration, is clamped, and moves the path-local position toward the target point;
    /// reaching that point shifts the segment. A short raycast along the movement can stop movement
    /// and then either detach the player or reverse the speed.
    /// </summary>
    private void UpdateZiplineMovement()
    {
        Vector3 sideDir = ziplinePath.transform.InverseTransformDirection(ziplinePath.transform.up);
        // The target is forwardPosition for positive speed, otherwise backwardPosition.
        Vector3 localTargetPosition = moveInfo.GeLocalTargetPositionFromSpeed(ziplineSpeed);
        Vector3 direction = localTargetPosition - localPlayerZiplinePosition;
        // The tool faces along the line from the first to the last path point, with the path's up
        // as its up.
        Quaternion rotation = Quaternion.LookRotation(moveInfo.lastPointPosition - moveInfo.firstPointPosition, ziplinePath.transform.up);
        ziplineToolPivot.rotation = rotation;

        // Probes 0.4 units along the movement direction from the hanging position; on a hit the
        // player does not move this frame.
        bool hitCollider = Physics.Raycast(ziplinePath.transform.TransformPoint(localPlayerZiplinePosition + sideDir.normalized * zipplineYOffset), direction, out RaycastHit hitFront, 0.4f, LayerMasks.MASK_ZiplineCollision, QueryTriggerInteraction.Ignore);
        if (!hitCollider)
        {
            // The sign applied to acceleration. Downhill it matches the direction of travel, so
            // speed grows in magnitude; level or uphill it opposes travel, so speed shrinks. For
            // example, heading uphill to forwardPosition gives -1, so positive speed drops.
            float forward = 1;

            // Moving down
            if (direction.y < 0)
            {
                if (moveInfo.backwardPosition == localTargetPosition)
                {
                    forward = -1;
                }
            }
            // Moving up
            else
            {
                if (moveInfo.forwardPosition == localTargetPosition)
                {
                    forward = -1;
                }
            }

            // Slow down when we are moving the other way
            if (forward > 0 && ziplineSpeed < 0 || forward < 0 && ziplineSpeed > 0)
            {
                // Only opposing pushes are scaled, so ziplineSpeedDamping sets how hard uphill
                // sections brake.
                forward *= ziplineSpeedDamping;
            }

            float acceleration = ziplineSpeedAcceleration.minValue;
            // Increase speed when going down
            if (direction.y < 0)
            {
                // Steeper drops give more acceleration: a direction.y of -1 gives 0.5 along the
                // interval, and -2 or lower gives its top.
                acceleration = ziplineSpeedAcceleration.GetValueFromNormalized(Mathf.Clamp01(direction.y / -2));
            }

            ziplineSpeed += acceleration * forward * Time.deltaTime;
            ziplineSpeed = Mathf.Clamp(ziplineSpeed, -maxZiplineSpeed, maxZiplineSpeed);

            // MoveTowards never overshoots, so the equality check below fires exactly on arrival.
            localPlayerZiplinePosition = Vector3.MoveTowards(localPlayerZiplinePosition, localTargetPosition, Mathf.Abs(ziplineSpeed) * Time.deltaTime);

            player.transform.position = ziplinePath.transform.TransformPoint(localPlayerZiplinePosition + sideDir.normalized * zipplineYOffset);

            moveInfo.lastMovedDirection = direction;
        }

        // The sound's velocity parameter rescales absolute speed from 0..maxZiplineSpeed onto
        // 0..10.
        eventEmitter_Zipline.eventEmitter.SetParameter("velocity", Helper.MapValue(0, maxZiplineSpeed, Mathf.Abs(ziplineSpeed), 0, 10));

        // On arrival the segment shifts one point toward the target just reached. At a path end
        // the indexes clamp, and the player stays there.
        if (localPlayerZiplinePosition == localTargetPosition)
        {
            bool forward = moveInfo.forwardPosition == localTargetPosition;
            moveInfo.IncrementIndex(ziplinePath, forward);
        }

        if (hitCollider)
        {
            // A hit whose normal points nearly straight up ends the ride with an impact sound; any
            // other hit bounces.
            if (hitFront.normal.y > 0.9f)
            {
                if (soundManager != null)
                {
                    soundManager.PlayOneShotNetworked(eventRef_ZiplineImpact, transform.position);
                }
                DetachFromCurrentZipline();
                // Returns before player rotation, since the player has just been detached.
                return;
            }
            else
            {
                BounceZiplineSpeed();
            }
        }

        player.PersonController.HandleRotationOfPlayer();
    }
    /// <summary>
    /// For remote players, the tool is shown only while their animator is in the ziplining
    /// full-body animation. The sound's velocity maps average tracked movement from 0..1 onto
    /// 0..10.
    /// </summary>
    private void UpdateZiplineClient()
    {
        if (player != null)
        {
            bool animIsZiplining = player.Animator.IsInFullBodyAnimation(PlayerFullBodyAnimation.Ziplining_4);
            ziplineTool.SetActiveSafe(animIsZiplining);

            if (animIsZiplining)
            {
                Vector3 averageClientMovement = player.MovementDeltaTracker.GetAverageLocalDeltaVector();
                eventEmitter_Zipline.eventEmitter.SetParameter("velocity", Helper.MapValue(0, 1f, Mathf.Abs(averageClientMovement.magnitude), 0, 10));

                if (ziplinePath != null)
                {
                    // The remote tool faces along the path's start-to-end direction.
                    Quaternion rotation = Quaternion.LookRotation(ziplinePath.GetDirectionFromStartPointToEndPoint(), ziplinePath.transform.up);
                    ziplineToolPivot.rotation = rotation;
                }
            }
        }
    }
    /// <summary>
    /// Both systems get the same rate from particleEmissionCurve. Local speed normalizes
    /// |ziplineSpeed| by maxZiplineSpeed, so 5 of 10 gives 0.5. Remote copies use average movement
    /// magnitude clamped to 0..1.
    /// </summary>
    private void HandleParticleEmission()
    {
        // Nothing happens unless both particle systems are assigned.
        if (particles_FP == null || particles_TP == null)
            return;

        if (player != null && ziplineTool.activeInHierarchy)
        {
            float speedNoramlized = 0;
            if (player.IsLocalPlayer)
            {
                speedNoramlized = Mathf.Clamp01(Mathf.Abs(ziplineSpeed) / maxZiplineSpeed);
            }
            else
            {
                speedNoramlized = Mathf.Clamp01(Mathf.Abs(player.MovementDeltaTracker.GetAverageLocalDeltaVector().magnitude));
            }

            float emissinoRate = particleEmissionCurve.Evaluate(speedNoramlized);

            ParticleSystem.EmissionModule emissionModule_FP = particles_FP.emission;
            emissionModule_FP.rateOverTime = emissinoRate;

            ParticleSystem.EmissionModule emissionModule_TP = particles_TP.emission;
            emissionModule_TP.rateOverTime = emissinoRate;
        }
    }

    /// <summary>
    /// While attached, switching to third person frees the camera look and swaps first-person
    /// particles for third-person ones. Switching back restores the split look setup and the
    /// first-person particles.
    /// </summary>
    private void ThirdPersonStateChange(bool newThirdPersonState)
    {
        if (IsAttachedToZipline)
        {
            if (newThirdPersonState)
            {
                player.PlayerScript.SetMouseLookScripts(false);
                player.PlayerScript.mouseLookYCameraScript.ResetRotations();
                player.SetHatParentToCamera(false);
                particles_FP?.StopSafe();
                particles_TP?.PlaySafe();
            }
            else
            {
                player.PlayerScript.SetMouseLookScripts(true);
                player.PlayerScript.mouseLookYCameraScript.enabled = false;
                player.SetHatParentToCamera(true);
                particles_TP?.StopSafe();
                particles_FP?.PlaySafe();
            }
        }
    }

    /// <summary>
    /// Handler for the static MeshPathBase event; only the local player's hotbar is reselected.
    /// </summary>
    private void OnFinishedCreatingMeshPath()
    {
        if (player != null && player.IsLocalPlayer)
        {
            player.Inventory.hotbar.ReselectCurrentSlot();
        }
    }
    /// <summary>
    /// For local players, returns false for a null path or when already attached; otherwise it sets
    /// up motion and carrying. Remote copies always return true and only store the path, reparent,
    /// and start visuals.
    /// </summary>
    public bool AttachToZipline(MeshPath_Zipline ziplinePath)
    {
        if (player.IsLocalPlayer)
        {
            if (ziplinePath == null)
            {
                return false;
            }

            if (IsAttachedToZipline)
            {
                return false;
            }

            OnZiplineAttach?.Invoke();

            // The nearest path point is the start. The speed sign chosen next decides whether it
            // becomes the segment's backward or forward end.
            int startPointIndex = ziplinePath.GetClosestPointIndexFromWorldPosition(player.transform.position, false);

            canBounce = true;
            this.ziplinePath = ziplinePath;
            // Speed must be set before SetInfoFromPointIndex, which reads its sign.
            ziplineSpeed = CalculateInitialSpeedBetweenPathAndPlayer(ziplinePath, player);

            moveInfo.SetInfoFromPointIndex(ziplinePath, startPointIndex, ziplineSpeed);
            moveInfo.lastMovedDirection = Vector3.zero;
            // First and last points are stored for orienting the tool.
            moveInfo.firstPointPosition = ziplinePath.GetLocalPointPositionFromIndex(0);
            moveInfo.lastPointPosition = ziplinePath.GetLocalPointPositionFromIndex(ziplinePath.points.Count - 1);

            // The player is carried under lockedPivot only when the zipline itself is parented
            // there.
            attachPlayerScript.firstPersonParent = ziplinePath.transform.parent == lockedPivot ? lockedPivot : null;
            attachPlayerScript.StartCarryingPlayer(player);

            localPlayerZiplinePosition = ziplinePath.GetLocalPointPositionFromIndex(startPointIndex);

            player.transform.position = ziplinePath.transform.TransformPoint(localPlayerZiplinePosition + Vector3.up * zipplineYOffset); ;

            // Clears leftover external velocity so it does not add to zipline motion.
            player.PersonController.externalVelocity = Vector3.zero;

            player.PersonController.ResetPlayerPivotToOriginal();

            ziplineTool.SetActiveSafe(true);

            // In first person, vertical look moves from the body script to the camera script,
            // copying the current rotation so the view does not jump.
            if (!player.currentModel.thirdPersonSettings.ThirdPersonModel)
            {
                player.PlayerScript.mouseLookYScript.enabled = false;
                player.PlayerScript.mouseLookYCameraScript.enabled = true;

                player.PlayerScript.mouseLookYScript.CopyRotationToOther(player.PlayerScript.mouseLookYCameraScript);
                player.PlayerScript.mouseLookYScript.ResetRotations();

                player.SetHatParentToCamera(true);
            }

            player.PlayerItemManager.HideItemInHand();
            player.Animator.SetAnimation(PlayerFullBodyAnimation.Ziplining_4);

            if (eventEmitter_Zipline != null)
            {
                eventEmitter_Zipline.Play();
            }
            // Only the system matching the current camera mode plays.
            ParticleSystem particles = player.currentModel.thirdPersonSettings.ThirdPersonModel ? particles_TP : particles_FP;
            particles?.PlaySafe();
        }
        else
        {
            // Stored without checks, so a null path leaves the remote copy unattached but still
            // starts its visuals.
            this.ziplinePath = ziplinePath;
            if (IsAttachedToZipline)
            {
                player.transform.SetParentSafe(ziplinePath.transform.parent == lockedPivot ? lockedPivot : null);
            }

            player.PlayerItemManager.HideItemInHand();
            player.Animator.SetAnimation(PlayerFullBodyAnimation.Ziplining_4);

            ziplineTool.SetActiveSafe(true);
            if (eventEmitter_Zipline != null)
            {
                eventEmitter_Zipline.Play();
            }
            particles_TP?.PlaySafe();
        }
        return true;
    }
    /// <summary>
    /// Remote counterpart of detaching; it does nothing on the local player.
    /// </summary>
    public void DetachFromCurrentZiplineClient()
    {
        if (!player.IsLocalPlayer)
        {
            player.Animator.SetAnimation(PlayerFullBodyAnimation.None_0);
            ziplineTool.SetActiveSafe(false);
            ziplinePath = null;

            if (eventEmitter_Zipline != null)
            {
                eventEmitter_Zipline.Stop();
            }
            particles_TP?.StopSafe();
        }
    }
    /// <summary>
    /// Local only. Ends the ride, undoes the attach setup, and tells other players through a
    /// reliable ZiplineDetach message. With keepMomentum, the player leaves along the last movement
    /// direction at the current speed, with jumpSpeed as the vertical part.
    /// </summary>
    public void DetachFromCurrentZipline(bool keepMomentum = true)
    {
        if (!player.IsLocalPlayer)
        {
            return;
        }

        OnZiplineDeattach?.Invoke();

        if (ziplinePath != null)
        {
            if (keepMomentum)
            {
                // Example: last direction (0,-1,1) at speed 6 gives about (0,-4.24,4.24) in path
                // space. After conversion to world space, y is replaced by jumpSpeed.
                Vector3 keepSpeed = moveInfo.lastMovedDirection.normalized * Mathf.Abs(ziplineSpeed);
                keepSpeed = ziplinePath.transform.TransformDirection(keepSpeed);
                keepSpeed.y = player.PersonController.jumpSpeed;

                player.PersonController.externalVelocity = keepSpeed;
            }
            // Equipment durability is spent only when a path was actually attached.
            player.Inventory.RemoveDurabillityFromEquipment(EquipSlotType.ZiplineTool);
        }
        // Drops any pending bounce reset; the next attach sets canBounce again.
        CancelInvoke("ResetCanBounce");

        attachPlayerScript.StopCarryingPlayer(true);

        attachPlayerScript.firstPersonParent = null;

        ziplinePath = null;

        ziplineTool.SetActiveSafe(false);
        player.Inventory.hotbar.ReselectCurrentSlot();
        player.Animator.SetAnimation(PlayerFullBodyAnimation.None_0);

        player.PlayerScript.mouseLookYScript.enabled = true;
        // Reverses the first-person look swap made at attach, copying the rotation back.
        player.PlayerScript.mouseLookYCameraScript.enabled = false;
        player.PlayerScript.mouseLookYCameraScript.CopyRotationToOther(player.PlayerScript.mouseLookYScript);
        player.PlayerScript.mouseLookYCameraScript.ResetRotations();
        player.PersonController.ResetFallDuration();

        player.SetHatParentToCamera(false);
        // Sent on every local detach call, whether or not a path was attached.
        player.SendP2P(new Message_NetworkBehaviour(Messages.ZiplineDetach, player), EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);

        if (eventEmitter_Zipline != null)
        {
            eventEmitter_Zipline.Stop();
        }
        particles_FP?.StopSafe();
        particles_TP?.StopSafe();
    }
    /// <summary>
    /// Reverses and halves the speed, so 6 becomes -3, capped at ±8. A 0.25 s cooldown stops
    /// repeated bounces, and speeds of 0.5 or less do not bounce.
    /// </summary>
    private void BounceZiplineSpeed()
    {
        if (canBounce && Mathf.Abs(ziplineSpeed) > 0.5f)
        {
            canBounce = false;
            CancelInvoke("ResetCanBounce");
            Invoke("ResetCanBounce", 0.25f);
            ziplineSpeed *= -0.5f;
            ziplineSpeed = Mathf.Clamp(ziplineSpeed, -8, 8);

            if (soundManager != null)
            {
                soundManager.PlayOneShotNetworked(eventRef_ZiplineImpact, transform.position);
            }
        }
    }
    private void ResetCanBounce()
    {
        canBounce = true;
    }
    /// <summary>
    /// A horizontal angle over 90 degrees between the player's facing and the path's first-to-last
    /// direction makes the speed negative. A still player starts at 0.1, and a moving one at 1.25
    /// times normal or sprint speed; for example, a normal speed of 4 while facing away yields -5.
    /// </summary>
    private float CalculateInitialSpeedBetweenPathAndPlayer(MeshPath_Zipline path, Network_Player player)
    {
        Vector3 firstPoint = path.GetWorldPointPositionFromIndex(0);
        Vector3 pathDirection = (path.GetWorldPointPositionFromIndex(path.points.Count - 1) - firstPoint).normalized;
        Vector3 playerDirection = player.playerPivot.forward.normalized;
        pathDirection.y = 0;
        playerDirection.y = 0;

        float angle = Vector3.Angle(playerDirection, pathDirection);
        int forward = 1;

        if (angle > 90)
        {
            forward = -1;
        }
        float in_speed = 0.1f;
        if (player.PersonController.moving)
        {
            if (player.PersonController.sprinting)
            {
                in_speed = player.PersonController.sprintSpeed * 1.25f;
            }
            else
            {
                in_speed = player.PersonController.normalSpeed * 1.25f;
            }
        }
        return in_speed * forward;
    }
}

/// <summary>
/// Holds the current path segment as a pair of point indexes and their local positions;
/// forwardPointIndex is normally backwardPointIndex + 1.
/// </summary>
internal struct ZiplineMovementInfo
{
    public Vector3 lastMovedDirection;
    public Vector3 backwardPosition;
    public Vector3 forwardPosition;
    public Vector3 firstPointPosition;
    public Vector3 lastPointPosition;

    public int backwardPointIndex;
    public int forwardPointIndex;

    /// <summary>
    /// Positive speed makes the start point the backward end, and zero or negative speed makes it
    /// the forward end. Indexes are clamped before the positions are read.
    /// </summary>
    public void SetInfoFromPointIndex(MeshPath_Zipline path, int startPointIndex, float startZiplineSpeed)
    {
        if (startZiplineSpeed > 0)
        {
            backwardPointIndex = startPointIndex;
            forwardPointIndex = startPointIndex + 1;
        }
        else
        {
            backwardPointIndex = startPointIndex - 1;
            forwardPointIndex = startPointIndex;
        }
        ClampPointIndexesWithinPath(path);
        path.GetLocalPointPositionFromIndex(backwardPointIndex, ref backwardPosition);
        path.GetLocalPointPositionFromIndex(forwardPointIndex, ref forwardPosition);
    }
    /// <summary>
    /// Shifts both indexes one point forward or back, keeping the pair adjacent.
    /// </summary>
    public void IncrementIndex(MeshPath_Zipline path, bool forward)
    {
        if (forward)
        {
            forwardPointIndex++;
            backwardPointIndex++;
        }
        else
        {
            forwardPointIndex--;
            backwardPointIndex--;
        }
        ClampPointIndexesWithinPath(path);
        path.GetLocalPointPositionFromIndex(backwardPointIndex, ref backwardPosition);
        path.GetLocalPointPositionFromIndex(forwardPointIndex, ref forwardPosition);
    }

    /// <summary>
    /// Zero speed targets the backward point.
    /// </summary>
    public Vector3 GeLocalTargetPositionFromSpeed(float ziplineSpeed) => ziplineSpeed > 0f ? forwardPosition : backwardPosition;

    /// <summary>
    /// Pulls an out-of-range pair back to the last or first segment. With 5 points, a forward index
    /// of 5 becomes 4 and the backward index becomes 3.
    /// </summary>
    private void ClampPointIndexesWithinPath(MeshPath_Zipline path)
    {
        if (forwardPointIndex >= path.points.Count)
        {
            forwardPointIndex = path.points.Count - 1;
            backwardPointIndex = forwardPointIndex - 1;
        }
        else if (backwardPointIndex < 0)
        {
            backwardPointIndex = 0;
            forwardPointIndex = 1;
        }
    }
}
