/*
 * Floods a hatch when interacted with. HatchInteract fills the container at once, shows the water
 * plane, deactivates the toggled objects, starts both sounds and moves the ladder collider away.
 * When the container reports full, the sounds and particles stop. HardStopEffectsViaRestore stops
 * the sounds hard and the particles one second later.
 */
using UnityEngine;
using UnityEngine.Events;

public class LandmarkItem_WaterLoggedHatch : LandmarkItem_Quest
{
    #region Variables
    public Collider ladderCollider;
    public FillContainerComponent fillComponent;
    [SerializeField]
    GameObject waterPlane;
    [SerializeField]
    ParticleSystem particles;
    public ObjectEnabler[] objEnablersToToggle;
    [SerializeField]
    StudioEventEmitterSustain emitter_Hatch;
    [SerializeField]
    StudioEventEmitterSustain emitter_WaterHitFloor;

    [HideInInspector]
    public Vector3 defaultLadderPos;
    #endregion

    #region Unity Calls
    void Awake()
    {
        fillComponent.OnFilledCompletely += OnWaterFilled;
    }

    void Start()
    {
        // HideLadderClimbColliderViaPosition offsets from this position, so it has to be recorded
        // before the ladder is moved.
        defaultLadderPos = ladderCollider.transform.position;
    }

    void OnWaterFilled()
    {
        emitter_Hatch?.Stop();
        emitter_WaterHitFloor.Stop();

        StopParticles();
    }
    #endregion

    #region Rest of Script
    public override RGD_LandmarkItem GetSave()
    {
        return new RGD_LandmarkItem_WaterLoggedHatch(this, this);
    }

    public void HardStopEffectsViaRestore()
    {
        emitter_Hatch?.StopHard();
        emitter_WaterHitFloor?.StopHard();

        Invoke("StopParticles", 1f);
    }

    public void StopParticles()
    {
        particles?.Stop();
    }

    public void StartFilling()
    {
        // Sets the fill straight to the full normalized value of 1.
        fillComponent.SetNormalizedValue(1f, false);
        waterPlane.SetActiveSafe(true);
    }

    public void HatchInteract()
    {
        StartFilling();

        if (objEnablersToToggle != null)
        {
            foreach (var o in objEnablersToToggle)
            {
                o.DeactivateAllObject();
            }
        }

        emitter_Hatch?.Play();
        emitter_WaterHitFloor?.Play();

        HideLadderClimbColliderViaPosition();
    }

    public void HideLadderClimbColliderViaPosition()
    {
        // Moves the ladder 5 units along negative world Z from its start instead of disabling the
        // collider.
        ladderCollider.transform.position = defaultLadderPos - Vector3.forward * 5f;
    }
    #endregion
}
