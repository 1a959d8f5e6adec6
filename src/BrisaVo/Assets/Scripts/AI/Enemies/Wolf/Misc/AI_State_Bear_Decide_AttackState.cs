/*
 * Chooses the bear's next attack. Entry first updates the state machine's remembered target to the
 * closest player, then decides. The jump attack runs when the target's approximated position
 * (tracker argument 3) is at least minimumApporximatedJumpDistance from this tracker's transform
 * and the target's average movement is large enough. Otherwise the randomizing attack state runs.
 */
using UnityEngine;

public class AI_State_Bear_Decide_AttackState : AI_State_DecideState
{
    [SerializeField] private MovementDeltaTracker deltaTracker;
    public AI_State jumpAttack;
    public AI_State randomizeAttackState;
    private AI_StateMachine_Bear bearStateMachine;
    public float targetMovementDeltaTriggerValue = 0.3f;
    public float minimumApporximatedJumpDistance = 2;

    protected override void Start()
    {
        base.Start();
        bearStateMachine = stateMachine as AI_StateMachine_Bear;
    }
    public override void EnterState()
    {
        base.EnterState();
        Network_Player closestPlayer = Helper.ClosestPlayerToPoint(bearStateMachine.transform.position);
        // In effect, a non-null closest player replaces the stored target whenever it differs, and
        // a null result keeps the previous target.
        if (closestPlayer != null && closestPlayer != bearStateMachine.closestTargetPlayer || closestPlayer != null && bearStateMachine.closestTargetPlayer == null)
        {
            bearStateMachine.closestTargetPlayer = closestPlayer;
        }

        DecideState();
    }
    public override void DecideState()
    {
        base.DecideState();
        Network_Player target = bearStateMachine.closestTargetPlayer;
        Vector3 delta = target.MovementDeltaTracker.GetAverageDeltaVector();
        delta.y = 0;
        Vector3 estimatedTargetPos = target.MovementDeltaTracker.GetApproximateTrackedTransformPositionWithDeltaMovement(3);
        float distanceToEstimatedPlayer = Vector3.Distance(deltaTracker.trackedTransform.position, estimatedTargetPos);

        // The squared magnitude is compared, so the default of 0.3 corresponds to an average delta
        // length of about 0.55.
        if(distanceToEstimatedPlayer >= minimumApporximatedJumpDistance)
            if (target.MovementDeltaTracker.GetAverageDeltaVector().sqrMagnitude >= targetMovementDeltaTriggerValue)
            {

                bearStateMachine.ChangeState(jumpAttack);
                return;
            }
        
        bearStateMachine.ChangeState(randomizeAttackState);
    }
}
