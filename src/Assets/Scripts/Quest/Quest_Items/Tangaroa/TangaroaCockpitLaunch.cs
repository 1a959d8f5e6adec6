/*
 * Moves a cockpit object through a curve-driven launch when a keypad code completes on the host,
 * and mirrors that launch on other peers. The host subscribes to the keypad, picks a horizontal
 * target point facing away from the Raft, runs the Launch coroutine locally and sends that target
 * in a reliable RPC. Other peers receive it in Deserialize and run the same coroutine. Launch
 * advances a 0..1 timeline each frame and hands it to SetCockpitInTimeline, the one place that
 * poses the transform and updates the launched flag. Save data holds the target only after launch,
 * and restoring it snaps the cockpit to the end of the timeline.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TangaroaCockpitLaunch : MonoBehaviour_ID_Network
{
    /// <summary>
    /// Seconds the launch takes; the coroutine divides elapsed time by it to get the 0..1 timeline.
    /// </summary>
    [SerializeField] private float totalCurveTime;
    /// <summary>
    /// Distance from this object's position, on the side away from the Raft, used to place the
    /// horizontal landing point.
    /// </summary>
    [SerializeField] private float offsetFromCenter;

    /// <summary>
    /// All curves below are sampled with the same normalized launch time; this one gives the local
    /// height offset directly.
    /// </summary>
    [SerializeField] private AnimationCurve yPositionCurve;
    /// <summary>
    /// Gives the 0..1 blend from the start position toward the horizontal target; Vector3.Lerp
    /// clamps values outside that range.
    /// </summary>
    [SerializeField] private AnimationCurve offsetVelocityCurve;

    [SerializeField] private AnimationCurve xRotationCurve;
    [SerializeField] private AnimationCurve yRotationCurve;
    [SerializeField] private AnimationCurve zRotationCurve;

    [SerializeField] private ParticleSystem particle_sparks;
    [SerializeField] private ParticleSystem particle_smokeTrail;

    [SerializeField] private ParticleSystem particle_launch;
    /// <summary>
    /// Normalized launch time at which the launch particles and smoke start, the sparks stop and
    /// the launch shake plays.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float playLaunchTimeline;
    [SerializeField] private ParticleSystem particle_waterSplash;
    /// <summary>
    /// Normalized launch time at which the splash plays at the cockpit's current position and the
    /// flotation object is enabled.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float playWaterSplashTimeline;

    [SerializeField] private Keypad launchKeypad;
    [SerializeField] private Transform transformToMove;
    [SerializeField] private GameObject flotationObject;

    [SerializeField] private SO_CameraShaker launchShakeSetting;
    [SerializeField] private SO_CameraShaker sparkShakeSetting;
    [SerializeField] private StudioEventEmitter emitter_Launch;

    /// <summary>
    /// Local position captured in Awake; every pose is this plus a curve-driven offset, so it must
    /// be read before any movement.
    /// </summary>
    private Vector3 startPosition;
    /// <summary>
    /// Last target chosen on the host or restored from a save; GetRGDSave writes it out once
    /// launched.
    /// </summary>
    private Vector3 latestLaunchTargetLocalPositionXZ;

    private Dravelin_Network network;
    /// <summary>
    /// Mirrors whether the timeline has passed zero; it blocks repeat launches on the host.
    /// </summary>
    private bool launched;

    private void Awake()
    {
        startPosition = transformToMove.localPosition;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;

        // Only the host reacts to the keypad; clients wait for the launch RPC instead.
        if (Dravelin_Network.IsHost)
        {
            launchKeypad.OnCodeComplete += OnKeypadCodeComplete;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs on every peer; removing a handler that was never added, as on clients, leaves the
        // event unchanged.
        launchKeypad.OnCodeComplete -= OnKeypadCodeComplete;
    }

    private void OnKeypadCodeComplete()
    {
        LaunchCockpitNetworked();
    }


    /// <summary>
    /// Clears the launched flag and any running launch so the host can trigger it again while
    /// playing.
    /// </summary>
    private void LaunchNetworked_Editor()
    {
        if (!Application.isPlaying)
        {
            Debug.Log("Can't launch cockpit when game is not running");
            return;
        }

        StopAllCoroutines();
        launched = false;
        LaunchCockpitNetworked();
    }

    private void Reset_Editor()
    {
        if (!Application.isPlaying)
        {
            Debug.Log("Can't launch cockpit when game is not running");
            return;
        }

        StopAllCoroutines();
        launched = false;

        // Posing at time zero also sets launched to false through SetCockpitInTimeline.
        Vector3 targetLocalPositionXZ = GetTargetLocalPositionXZ();
        SetCockpitInTimeline(0f, targetLocalPositionXZ);
    }

    public void LaunchCockpitNetworked()
    {
        // launched turns true only once a frame's timeline exceeds zero, so it guards against
        // repeats from the frame after the launch starts.
        if (!Dravelin_Network.IsHost || launched)
        {
            return;
        }

        Vector3 targetLocalPositionXZ = GetTargetLocalPositionXZ();
        latestLaunchTargetLocalPositionXZ = targetLocalPositionXZ;

        // Stops an earlier launch so two coroutines never write the transform at once.
        StopAllCoroutines();
        StartCoroutine(Launch(targetLocalPositionXZ));

        // Start may not have run yet when this is called, so the network reference is fetched on
        // demand.
        if (network == null)
        {
            network = ComponentManager<Dravelin_Network>.Value;
        }

        Message_TangaroaCockpitLaunch launchMsg = new Message_TangaroaCockpitLaunch(Messages.Tangaroa_CockpitLaunch,
            network.NetworkIDManager, ObjectIndex, targetLocalPositionXZ.x, targetLocalPositionXZ.z);
        // Sent to the other peers only; the host has already started its own coroutine above.
        network.RPC(launchMsg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }


    /// <summary>
    /// Before launch a plain landmark record is saved; afterwards a subtype that carries the target
    /// X and Z.
    /// </summary>
    public RGD_LandmarkItem GetRGDSave()
    {
        if (!launched)
        {
            return new RGD_LandmarkItem(GetComponent<LandmarkItem>());
        }

        return new RGD_LandmarkItem_TangaroaCockpitLaunch(GetComponent<LandmarkItem>(), latestLaunchTargetLocalPositionXZ.x, latestLaunchTargetLocalPositionXZ.z);
    }


    /// <summary>
    /// Snaps straight to the final pose (time 1), which marks the cockpit launched and sets the
    /// Animator's Open flag, skipping the effects.
    /// </summary>
    public void RestoreRGDSave(RGD_LandmarkItem_TangaroaCockpitLaunch rgd)
    {
        if (rgd != null)
        {
            latestLaunchTargetLocalPositionXZ = new Vector3(rgd.TargetLocalX, 0f, rgd.TargetLocalZ);
            SetCockpitInTimeline(1f, latestLaunchTargetLocalPositionXZ);

            flotationObject.SetActiveSafe(true);
        }
    }

    /// <summary>
    /// Runs on the host and on every peer that receives the RPC, so the effects, shakes and
    /// achievement happen on each peer.
    /// </summary>
    private IEnumerator Launch(Vector3 targetLocalPositionXZ)
    {
        if (particle_sparks != null)
        {
            particle_sparks.Play();
        }

        if (emitter_Launch != null)
        {
            emitter_Launch.Play();
        }

        ScreenEffectManager screenEffectManager = ComponentManager<ScreenEffectManager>.Value;
        // Shakes apply only when the local player is within 50 units of this object.
        if (sparkShakeSetting != null && screenEffectManager != null && Helper.LocalPlayerIsWithinDistance(transform.position, 50f))
        {
            screenEffectManager.ShakeCamera(sparkShakeSetting);
        }

        bool hasPlayedWaterSplash = false;

        bool hasPlayedLaunch = false;

        float startTime = Time.time;
        float normalizedTime = 0f;

        while (normalizedTime < 1f)
        {
            // Clamping makes the last iteration land exactly on 1, so the final pose is applied
            // before the loop exits; e.g. totalCurveTime 4 with 5 seconds elapsed gives 1.
            normalizedTime = Mathf.Clamp01((Time.time - startTime) / totalCurveTime);

            SetCockpitInTimeline(normalizedTime, targetLocalPositionXZ);

            // The flags make each effect fire once, even though the threshold stays passed on
            // later frames.
            if (particle_waterSplash != null && !hasPlayedWaterSplash && normalizedTime >= playWaterSplashTimeline)
            {
                hasPlayedWaterSplash = true;
                particle_waterSplash.transform.position = transformToMove.position;
                particle_waterSplash.Play();

                flotationObject.SetActiveSafe(true);
            }

            if (!hasPlayedLaunch && normalizedTime >= playLaunchTimeline)
            {
                hasPlayedLaunch = true;

                particle_launch?.PlaySafe();
                particle_smokeTrail?.PlaySafe();
                particle_sparks?.StopSafe();

                if (launchShakeSetting != null && screenEffectManager != null && Helper.LocalPlayerIsWithinDistance(transform.position, 50f))
                {
                    screenEffectManager.ShakeCamera(launchShakeSetting);
                }
            }

            yield return null;
        }

        particle_smokeTrail?.StopSafe();

        AchievementHandler.UnlockAchievement(AchievementType.ach_tangaroa_cockpitLaunch);
    }


    private void SetCockpitInTimeline(float normalizedTime, Vector3 targetLocalPositionXZ)
    {
        // Example: target (4, y, 2) and an offset curve value of 0.5 give (2, y, 1); the target's
        // Y is then replaced by the height curve.
        Vector3 targetLocalPosition = Vector3.Lerp(Vector3.zero, targetLocalPositionXZ,
            offsetVelocityCurve.Evaluate(normalizedTime));

        targetLocalPosition.y = yPositionCurve.Evaluate(normalizedTime);

        transformToMove.localPosition = startPosition + targetLocalPosition;

        // Rotation is set absolutely from the curves, not added to any earlier rotation.
        transformToMove.localEulerAngles = new Vector3(xRotationCurve.Evaluate(normalizedTime),
            yRotationCurve.Evaluate(normalizedTime), zRotationCurve.Evaluate(normalizedTime));

        // Time zero clears the flag, which is how Reset_Editor re-enables launching.
        launched = normalizedTime > 0;

        // Only the final pose opens the cockpit's Animator, if it has one.
        if (normalizedTime >= 1f && transformToMove != null)
        {
            Animator anim = transformToMove.GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("Open", true);
            }
        }
    }

    private Vector3 GetTargetLocalPositionXZ()
    {
        // Subtracting the Raft's position from this one gives a direction from the Raft toward
        // this object, so the target lies on the far side.
        Vector3 difference = -(ComponentManager<Raft>.Value.transform.position - transform.position).XZOnly().normalized;

        // Converting into the parent's space matches transformToMove.localPosition, which
        // SetCockpitInTimeline writes.
        return transformToMove.parent.InverseTransformPoint(transform.position + difference * offsetFromCenter);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, Steamworks.CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.Tangaroa_CockpitLaunch:
                Message_TangaroaCockpitLaunch m = msg as Message_TangaroaCockpitLaunch;

                StopAllCoroutines();
                // Clients rebuild the target with Y zero; the height always comes from
                // yPositionCurve.
                StartCoroutine(Launch(new Vector3(m.TargetLocalX, 0f, m.TargetLocalZ)));

                return false;

            default:
                return base.Deserialize(msg, remoteID);
        }
    }
}

[System.Serializable]
public class Message_TangaroaCockpitLaunch : Message_NetworkBehaviour_ID
{
    /// <summary>
    /// Coordinates are sent as whole hundredths stored in an int.
    /// </summary>
    private int x;
    private int z;

    /// <summary>
    /// The cast truncates toward zero: 3.456 stores 345 and reads back 3.45, and -1.239 stores -123
    /// and reads back -1.23.
    /// </summary>
    public float TargetLocalX { get => x / 100f; set => x = (int)(value * 100f); }
    public float TargetLocalZ { get => z / 100f; set => z = (int)(value * 100f); }

    public Message_TangaroaCockpitLaunch(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex,
        float targetLocalPositionX, float targetLocalPositionZ) : base(type, behaviour, networkID_ObjectIndex)
    {
        TargetLocalX = targetLocalPositionX;
        TargetLocalZ = targetLocalPositionZ;
    }
}
