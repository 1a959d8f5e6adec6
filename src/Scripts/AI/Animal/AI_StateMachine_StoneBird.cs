using UnityEngine;

public class AI_StateMachine_StoneBird : AI_StateMachine_Animal
{
	[HideInInspector]
	public Network_Player target;

	public AI_State_StoneBird_DropStone dropStoneState;
}
