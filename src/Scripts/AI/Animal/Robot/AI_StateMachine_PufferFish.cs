/*
 * Puffer fish state machine that, while alive, emits single bubble particles with a sound at
 * random intervals. Start disables lean movement on non-host peers, zeroes the swim speed and
 * picks the first delay. Each update adds frame time to a timer. Once the timer reaches the delay,
 * it resets and a new delay is drawn from the configured interval. Player kills add puffer fish
 * kill progress.
 */
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_PufferFish : AI_StateMachine_Animal
{
	[SerializeField]
	private ParticleSystem bubbleParticle;

	[SerializeField]
	private Interval_Float particleEmitInterval;

	private float particleEmitDelay = 0f;

	private float particleEmitTimer = 0f;

	[SerializeField]
	[EventRef]
	private string eventref_bubble;

	[SerializeField]
	[EventRef]
	private string eventref_takeDamage;

	public AI_State_PufferFish_Explode state_explode;

	public override void Start()
	{
		base.Start();
		if (!Dravelin_Network.IsHost)
		{
			base.GetComponent<AI_Movement_Lean>().enabled = false;
		}
		animController.SetFloat("SwimSpeed", 0f);
		particleEmitTimer = 0f;
		particleEmitDelay = particleEmitInterval.GetRandomValue();
	}

	protected override void UpdateStateMachine()
	{
		base.UpdateStateMachine();
		// No bubbles appear in the dead or decay states; the timer pauses there instead of
		// resetting.
		if (!(currentState == decayState) && !(currentState == deadState))
		{
			particleEmitTimer += Time.deltaTime;
			if (particleEmitTimer >= particleEmitDelay)
			{
				particleEmitTimer = 0f;
				particleEmitDelay = particleEmitInterval.GetRandomValue();
				// The bubble sound still plays when no particle system is assigned.
				if ((bool)bubbleParticle)
				{
					bubbleParticle.Emit(1);
				}
				RuntimeManager.PlayOneShot(eventref_bubble, base.transform.position);
			}
		}
	}

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		if (ShouldAddAchievementProgressOnDeath(damageType))
		{
			AchievementHandler.AddEntityKillByType(AI_NetworkBehaviourType.PufferFish);
		}
	}
}
