/*
 * On entry the host immediately replaces this state with an AI_State drawn at random from
 * randomizer. If the draw yields null, it returns to the previous state instead.
 */
using UnityEngine;

public class AI_State_StateRandomizer : AI_State 
{
    public Randomizer randomizer;
    
    public override void EnterState()
    {
        base.EnterState();

        if (!Dravelin_Network.IsHost) return;

        if (randomizer.GetItemCount() <= 0)
        {
            Debug.LogError("randomizer does not have states", gameObject);
        }

        AI_State newState = randomizer.GetRandomItem<AI_State>();

        if (newState == null)
        {
            stateMachine.ChangeToPreviousState();
            return;
        }

        stateMachine.ChangeState(newState);
    }
}
