/*
 * Entering the carried state marks the animal as tamed and, when it is linked to a spawner, tells
 * that spawner to disconnect its current entity.
 */
using Steamworks;
using UnityEngine;

public class AI_State_Carried : AI_State
{
    AI_NetworkBehaviour_Domestic domesticBehaviour;

    protected override void Awake()
    {
        base.Awake();
        domesticBehaviour = GetComponentInParent<AI_NetworkBehaviour_Domestic>();
    }
    public override void EnterState()
    {
        base.EnterState();

        domesticBehaviour.IsTamed = true;
        if(domesticBehaviour.connectedSpawner != null)
        {
            domesticBehaviour.connectedSpawner.DisconnectCurrentEntityFromSpawner();
        }
    }
}
