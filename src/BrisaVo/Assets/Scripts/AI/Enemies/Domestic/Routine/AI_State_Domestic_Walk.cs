/*
 * A random wandering state. On the host, entry picks a random delay from switchDirectionInterval
 * and a random direction. Each update eases movement speed toward targetMovementSpeed and moves
 * along the current direction. When the delay passes, it picks a new delay and direction and, if a
 * wait state is set, switches to it with waitChance percent probability.
 */
using UnityEngine;

public class AI_State_Domestic_Walk : AI_State
{
    [SerializeField] private MovementType movementType = MovementType.NavmeshAgent;
    [SerializeField] private Interval_Float switchDirectionInterval;
    [SerializeField] private float targetMovementSpeed = 1;
    private Vector3 currentDirection = Vector3.zero;
    private float switchDirectionTimer;
    private float switchDirectionDelay;

    [Tooltip("Can be null")]
    [SerializeField] private AI_State_Wait waitState;
    [Range(0, 100)] [SerializeField] private float waitChance;

    /// <summary>
    /// Returns true when a wait state is assigned.
    /// </summary>
    private bool WaitStateNull()
    {
        return waitState != null;
    }

    public override void EnterState()
    {
        base.EnterState();

        // The movement type is set on every peer, while the direction and timers are picked only
        // on the host.
        stateMachine.movement.SetMovementType(movementType);

        if (Dravelin_Network.IsHost)
        {
            switchDirectionTimer = 0;
            switchDirectionDelay = switchDirectionInterval.GetRandomValue();

            currentDirection = GetRandomDirection();
        }        
    }
    public override void UpdateState()
    {
        base.UpdateState();
        if (Dravelin_Network.IsHost)
        {
            stateMachine.movement.ChangeMovementSpeedTowards(targetMovementSpeed, 5f);

            stateMachine.movement.MoveDirection_CharacterController(currentDirection, stateMachine.movement.MovementSpeed);

            switchDirectionTimer += Time.deltaTime;
            if (switchDirectionTimer >= switchDirectionDelay)
            {
                switchDirectionTimer = 0;

                switchDirectionDelay = switchDirectionInterval.GetRandomValue();

                currentDirection = GetRandomDirection();

                if (waitState != null)
                {
                    // For example, a waitChance of 25 sends about one direction change in four
                    // into the wait state.
                    if (Random.Range(0f, 100f) < waitChance)
                        stateMachine.ChangeState(waitState);
                }
            }
        }
    }
    private Vector3 GetRandomDirection()
    {
        Vector3 dir = Vector3.zero;
        // x and z each fall between -1 and 1 in the body's local space and are then turned into
        // world space. The vector is not normalized, so its length ranges from 0 to about 1.41,
        // and y stays zero.
        dir.x = Random.Range(-1f, 1f);
        dir.z = Random.Range(-1f, 1f);
        return stateMachine.transform.TransformDirection(dir);
    }
}
