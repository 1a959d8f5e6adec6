using UnityEngine;

/// <summary>
/// State that will not do anything until an interval has passed, enter the next state
/// </summary>
public class AI_State_Wait : AI_State
{
    [SerializeField] Interval_Float waitInterval;
    [SerializeField] AI_State nextState;

    protected float timeToWait;
    float waitTimer;

    public override void UpdateState()
    {
        base.UpdateState();

        // Without nextState the machine waits here indefinitely. Clients never count down.
        if(!Dravelin_Network.IsHost || nextState == null)
        {
            return;
        }

        timeToWait -= Time.deltaTime;

        if(timeToWait <= 0)
        {
            stateMachine.ChangeState(nextState);
        }
    }

    public override void EnterState()
    {
        base.EnterState();

        // A new random duration on each entry, and movement stops for the wait.
        timeToWait = waitInterval.GetRandomValue();
        stateMachine.movement.SetMovementType(MovementType.None);
    }
}
