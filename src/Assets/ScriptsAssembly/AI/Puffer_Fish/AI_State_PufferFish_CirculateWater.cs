/*
 * Water circling state for the pufferfish that ignores players while the game mode marks
 * pufferfish as tame, and otherwise switches to nextState when a valid player in the water is
 * within playerDistance.
 */
using UnityEngine;

public class AI_State_PufferFish_CirculateWater : AI_State_CirculateSpawn_Water
{
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override bool PlayerIsWithinRange()
	{
		if (GameModeValueManager.GetCurrentGameModeValue().pufferfishVariables.isTame)
		{
			return false;
		}
		return base.PlayerIsWithinRange();
	}

	public override void UpdateState()
	{
		// Base UpdateState is not called, so circling and the player check are done here instead.
		Circulate();
		if (!GameModeValueManager.GetCurrentGameModeValue().pufferfishVariables.isTame)
		{
			Network_Player network_Player = Helper.ClosestPlayerInWaterToPoint(stateMachine.transform.position, playerDistance);
			if (network_Player != null && nextState != null && Helper.IsValidWaterTarget(network_Player))
			{
				stateMachine.ChangeState(nextState);
			}
		}
	}
}
