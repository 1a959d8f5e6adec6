/*
 * On the host, picks where the bear walks on entering this state: the lure and its arrival state
 * once the lure-placed quest is done, otherwise the cave and its arrival state.
 */
using UnityEngine;

public class AI_State_MoveToPoint_MamaBear : AI_State_MoveToPoint
{
	[SerializeField]
	private AI_State reachCaveState;

	[SerializeField]
	private AI_State reachLureState;

	private AI_StateMachine_MamaBear stateMachine_MamaBear;

	protected override void Start()
	{
		base.Start();
		stateMachine_MamaBear = stateMachine as AI_StateMachine_MamaBear;
	}

	public override void EnterState()
	{
		base.EnterState();
		if (Dravelin_Network.IsHost)
		{
			if (stateMachine_MamaBear == null)
			{
				stateMachine_MamaBear = stateMachine as AI_StateMachine_MamaBear;
			}
			if (QuestProgressTracker.HasFinishedQuest(QuestType.MamaBearLurePlaced))
			{
				reachPointState = reachLureState;
				targetPoint = stateMachine_MamaBear.lureTransform.position;
			}
			else
			{
				reachPointState = reachCaveState;
				targetPoint = stateMachine_MamaBear.caveTransform.position;
			}
		}
	}
}
