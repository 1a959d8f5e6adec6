/*
 * Rat state machine that plays its own hit particles for any nonzero damage type. It passes damage
 * to the base handler only outside the dead and decay states. Player kills add rat kill progress,
 * and an animator event named LandJump plays landing particles and a sound.
 */
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_Rat : AI_StateMachine_Animal
{
	public ParticleSystem landJumpParticles;

	public ParticleSystem takeDamageParticles;

	[SerializeField]
	[EventRef]
	private string eventRef_landJump;

	public override void Awake()
	{
		base.Awake();
		// Animation events arrive as names and are filtered in OnAnimationEvent.
		animController.OnAnimationEvent += OnAnimationEvent;
	}

	protected override void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		if (damageType != 0)
		{
			takeDamageParticles.Play();
		}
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
			AchievementHandler.AddEntityKillByType(AI_NetworkBehaviourType.Rat);
		}
	}

	private void OnAnimationEvent(string animationEventName)
	{
		if (animationEventName == "LandJump")
		{
			landJumpParticles.Play();
			FMODUnity.RuntimeManager.PlayOneShotAttachedSafe(eventRef_landJump, base.gameObject);
		}
	}
}
