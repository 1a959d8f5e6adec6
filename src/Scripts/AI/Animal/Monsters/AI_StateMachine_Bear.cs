/*
 * Bear state machine that plays dust particles on footstep, jump-land, leap and heavy-attack
 * animation callbacks, skipping any particle system left unassigned. Damage reaches the base
 * handler only outside the dead and decay states, and a player kill adds bear kill progress.
 */
using UnityEngine;

public class AI_StateMachine_Bear : AI_StateMachine_Animal
{
	public Network_Player closestTargetPlayer;

	public ParticleSystem dustJumpLand;

	public ParticleSystem dustFoot;

	public ParticleSystem dustJumpLeap;

	public ParticleSystem dustHeavyAttack;

	protected override void Animation_Footstep()
	{
		base.Animation_Footstep();
		if ((bool)dustFoot)
		{
			dustFoot.Play();
		}
	}

	public void Animation_JumpLand()
	{
		if ((bool)dustJumpLand)
		{
			dustJumpLand.Play();
		}
	}

	public void Animation_Leap()
	{
		if ((bool)dustJumpLeap)
		{
			dustJumpLeap.Play();
		}
	}

	public void Animation_HeavyAttack()
	{
		if ((bool)dustHeavyAttack)
		{
			dustHeavyAttack.Play();
		}
	}

	protected override void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		// Skipping decayState as well means a decaying body shows no hit particles, which the base
		// handler would still play.
		if (currentState != deadState && currentState != decayState)
		{
			base.OnDamageTaken(damage, hitPoint, hitNormal, damageType);
		}
	}

	protected override void OnDeath(EntityType damageType)
	{
		base.OnDeath(damageType);
		if (ShouldAddAchievementProgressOnDeath(damageType))
		{
			AchievementHandler.AddEntityKillByType(AI_NetworkBehaviourType.Bear);
		}
	}
}
