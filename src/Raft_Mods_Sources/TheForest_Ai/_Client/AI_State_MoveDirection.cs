/*
 * Moves the agent along a fixed world or local direction on the host, easing toward a target speed
 * each update. When a next state is set, it switches to that state once moveTime has counted down.
 */
using UnityEngine;

public class AI_State_MoveDirection : AI_State
{
    [SerializeField]
    private MovementType movementType;

    [SerializeField]
    private Vector3 direction;

    [SerializeField]
    private bool localDirection;

    [SerializeField]
    private AI_State nextState;

    [SerializeField]
    [Tooltip("0 = infinity")]
    private float moveTime;

    [SerializeField]
    private float targetMovementSpeed = 5f;
    private float timer;
    private Vector3 moveDirection;
    /// <summary>
    /// The steering point lies ten times moveDirection ahead; for example, at position (2,0,0) with
    /// direction (0,0,1), it is (2,0,10). A non-unit direction scales the distance.
    /// </summary>
    public Vector3 TargetPoint
    {
        get
        {
            return stateMachine.transform.position + moveDirection * 10f;
        }
    }

    public override void UpdateState()
    {
        base.UpdateState();
        if (Dravelin_Network.IsHost)
        {
            MoveInDirection();
            // The timer only counts down when there is a next state to switch to.
            if (nextState != null)
            {
                timer -= Time.deltaTime;
                if (timer <= 0f)
                {
                    stateMachine.ChangeState(nextState);
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (active && Application.isPlaying)
        {
            Gizmos.DrawLine(base.transform.position, TargetPoint);
        }
    }

    public override void EnterState()
    {
        base.EnterState();
        timer = moveTime;
        // A local direction is turned into world space once, on entry, so later rotation of the
        // agent does not change its heading during this visit.
        moveDirection = (localDirection ? stateMachine.transform.TransformDirection(direction) : direction);
        stateMachine.movement.SetMovementType(movementType);
    }

    private void MoveInDirection()
    {
        // Speed eases toward the target at a rate of 5; only Translate_Simple movement actually
        // moves the agent here.
        stateMachine.movement.ChangeMovementSpeedTowards(targetMovementSpeed, 5f);
        switch (movementType)
        {
            case MovementType.Translate_Simple:
                {
                    stateMachine.movement.MoveLook_Translate(stateMachine.transform, TargetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
                    break;
                }
        }
    }
}
