/*
 * Slows the boar along a navmesh path toward a fixed point, then hands over to the stun state once
 * it arrives. EnterState switches to navmesh movement at slideMovementSpeed and starts the slide
 * sound. UpdateState runs on the host only: it lowers the speed and steers toward
 * targetSlidePoint. ExitState triggers the emitter's queued cue.
 */
using FMODUnity;
using UnityEngine;

public class AI_State_Boar_Slide : AI_State
{
    public AI_State boarRunState;
    public AI_State stunState;
    public float minimumSpeed = 2;
    public float slideDeaccelerationMultiplier = 2;
    public float slideMovementSpeed;
    [SerializeField] float distanceToPointMin = 0.5f;

    [SerializeField] StudioEventEmitter slideEmitter;

    [HideInInspector]
    public Vector3 targetSlidePoint = Vector3.zero;

    AI_StateMachine_Boar boarSM;

    public AI_Movement movement;

    protected override void Awake()
    {
        base.Awake();

        boarSM = stateMachine as AI_StateMachine_Boar;
        movement = boarSM.movement;
    }

    public override void EnterState()
    {
        base.EnterState();

        movement.SetMovementType(MovementType.NavmeshAgent);
        movement.SetMovementSpeed(slideMovementSpeed, true);
        slideEmitter.PlaySafe();
    }

    public override void ExitState()
    {
        slideEmitter.TriggerQue();
        base.ExitState();
    }

    public override void UpdateState()
    {
        if (!Dravelin_Network.IsHost) return;

        base.UpdateState();

        if(movement.MovementSpeed > minimumSpeed)
        {
            // Speed falls by slideDeaccelerationMultiplier units per second until it is no longer
            // above minimumSpeed. For example, starting at 10 with a multiplier of 2, it reaches 2
            // after about 4 seconds and stops dropping there.
            movement.SetMovementSpeed(movement.MovementSpeed - Time.deltaTime * slideDeaccelerationMultiplier, true);
        }

        movement.MoveLook_Navmesh(targetSlidePoint, movement.MovementSpeed);

        // Arrival is measured from the state machine's transform, and the threshold is
        // distanceToPointMin, 0.5 by default.
        if (Vector3.Distance(boarSM.transform.position, targetSlidePoint) < distanceToPointMin)
        {
            stateMachine.ChangeState(stunState);
        }
    }

    void StopSlideSound()
    {
        slideEmitter.StopSafe();
    }
}
