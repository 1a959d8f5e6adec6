/*
 * Death state. On the host it schedules body removal after removeBodyTime seconds; removal then
 * reports the AI's network behaviour dead, or enters decayState if one is set.
 */
using UnityEngine;

public class AI_State_Dead : AI_State
{
	[SerializeField] protected bool removeBody = true;
	[SerializeField] protected float removeBodyTime = 60;
	[SerializeField] protected AI_State decayState;

	public override void EnterState()
	{
		base.EnterState ();

		if (removeBody && Dravelin_Network.IsHost) {
			// Cancelling first keeps repeated entry from stacking pending removals.
			CancelInvoke("RemoveBody");
			Invoke ("RemoveBody", removeBodyTime);
		
		}
	}
	
	protected virtual void RemoveBody()
	{
		if (decayState == null)
		{
			AI_NetworkBehaviour aiNetwork = stateMachine.GetComponentInChildren<AI_NetworkBehaviour>();
			if (aiNetwork != null)
			{
				NetworkIDManager.SendIDBehaviourDead(aiNetwork.ObjectIndex, typeof(AI_NetworkBehaviour), false);
			}
		}
		else
		{
			stateMachine.ChangeState(decayState);
		}
	}
}
