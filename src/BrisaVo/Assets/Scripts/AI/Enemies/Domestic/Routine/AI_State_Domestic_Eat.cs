/*
 * A wait state in which the animal eats the plant chosen by the hungry state. Host updates keep
 * the animal turned toward that plant. When the state exits, the host raises the hunger timer by
 * the game mode's hunger gain, sends a harvest message to the other peers and harvests the plant
 * locally. plantManager is taken from the local player the first time it is needed.
 */
using UnityEngine;

public class AI_State_Domestic_Eat : AI_State_Wait
{
    public Item_Base itemToEat;
    public Plant plantToEat;
    private PlantManager plantManager;
    private AI_NetworkBehaviour_Domestic domesticBehaviour;
    protected override void Start()
    {
        base.Start();
        domesticBehaviour = GetComponentInParent<AI_NetworkBehaviour_Domestic>();

    }

    public override void UpdateState()
    {
        base.UpdateState();
        if(Dravelin_Network.IsHost)
        {
            if (plantToEat != null)
            {
                Vector3 target = plantToEat.transform.position;
                // Giving the target the animal's own height produces a level direction, so only
                // the horizontal heading changes.
                target.y = stateMachine.transform.position.y;
                Vector3 dir = target - stateMachine.transform.position;
                stateMachine.movement.LookDirection(dir, stateMachine.movement.RotationSpeed);
            }
        }
    }
    public override void ExitState()
    {
        base.ExitState();
        if(Dravelin_Network.IsHost)
        {
            if (plantManager == null)
                plantManager = ComponentManager<Network_Player>.Value.PlantManager;

            if(plantToEat != null)
            {
                domesticBehaviour.HungerTimer += GameModeValueManager.GetCurrentGameModeValue().domesticVariables.hungerGain;
                domesticBehaviour.Network.RPC(new Message_HarvestPlant(Messages.PlantManager_HarvestPlant, plantManager, plantToEat), Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                plantManager.Harvest(plantToEat, false);                
            }            
        }
    }
}
