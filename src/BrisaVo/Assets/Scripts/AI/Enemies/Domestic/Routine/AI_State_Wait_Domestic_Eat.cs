/*
 * On the host, adds eatTime to the wait with eatChance percent probability, so some waits last
 * longer.
 */
using UnityEngine;

public class AI_State_Wait_Domestic_Eat : AI_State_Wait
{
    [SerializeField] private float eatTime;
    [Range(0, 100)][SerializeField] private float eatChance;

    public override void EnterState()
    {
        base.EnterState();

        if (Dravelin_Network.IsHost && Random.Range(0f, 100f) < eatChance)
        {
            timeToWait += eatTime;
        }
    }
}
