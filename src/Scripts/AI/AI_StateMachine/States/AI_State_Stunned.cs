/*
 * Holds the machine for stunDuration seconds, counted only on the host, then clears the timer and
 * changes to unStunnedState.
 */
using UnityEngine;

public class AI_State_Stunned : AI_State
{
    [SerializeField] float stunDuration = 2;
    [SerializeField] AI_State unStunnedState;

    float stunChannel;

    public override void UpdateState()
    {
        base.UpdateState();

        if(Dravelin_Network.IsHost)
        {
            stunChannel += Time.deltaTime;

            if(stunChannel >= stunDuration)
            {
                // Clearing the timer before the change lets the next stun count from zero.
                ResetState();
                stateMachine.ChangeState(unStunnedState);
            }
        }
    }

    void ResetState()
    {
        stunChannel = 0;
    }
}
