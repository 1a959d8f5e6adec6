/*
 * Adds pufferfish death effects to the base dead state: a death sound at the fish, the Dead
 * animation flag, and lean movement switched off.
 */
using UnityEngine;

public class AI_State_Dead_PufferFish : AI_State_Dead
{
	[SerializeField]
	private ParticleSystem bubbleParticles;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventref_die;

	private AI_StateMachine_PufferFish stateMachinePufferFish;

	protected override void Awake()
	{
		base.Awake();
		stateMachinePufferFish = stateMachine as AI_StateMachine_PufferFish;
	}

	public override void EnterState()
	{
		base.EnterState();
		FMODUnity.RuntimeManager.PlayOneShot(eventref_die, stateMachinePufferFish.transform.position);
		stateMachinePufferFish.animController.SetBool("Dead", true);
		stateMachinePufferFish.GetComponent<AI_Movement_Lean>().enabled = false;
		// The bubbles are unparented so they outlive the fish, then emission stops and they are
		// destroyed 5 seconds later, letting live bubbles fade.
		bubbleParticles.transform.SetParent(null);
		bubbleParticles.Stop();
		Object.Destroy(bubbleParticles.gameObject, 5f);
	}
}
