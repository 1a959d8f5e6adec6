/*
 * Boar state machine with a fearless mode that swaps the squeal for a quieter hurt sound and keeps
 * the boar out of the damage-taken state. Fearlessness comes from a flag or from a positive stack
 * count, both set through the public setters. Footsteps use a material parameter fixed in Start
 * rather than the ground material. Player kills add progress for whatever behaviour type the
 * network behaviour reports.
 */
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_Boar : AI_StateMachine_Animal
{
	[EventRef]
	public string eventRef_ChargeLoad;

	[EventRef]
	public string eventRef_ChargeUpDone;

	[EventRef]
	public string eventRef_Charge;

	[EventRef]
	public string eventRef_ChargeHit;

	[EventRef]
	public string eventRef_HitWall;

	[EventRef]
	public string eventRef_takeDamageNoSqueal;

	private Vector3 _chargeDirection = Vector3.zero;

	private bool _isCurrentlyFearless = false;

	private int currentFearlessStacks;

	public AttachPlayer attachPlayer;

	public AI_State defaultState;

	public Network_Player enemyTarget;

	public Vector3 ChargeDirection
	{
		get
		{
			return _chargeDirection;
		}
		set
		{
			_chargeDirection = value;
		}
	}

	/// <summary>
	/// Any positive stack count makes the boar fearless whatever the flag says; at zero or below
	/// the flag decides. E.g. flag false with 2 stacks is fearless.
	/// </summary>
	public bool IsCurrentlyFearless
	{
		get
		{
			if (currentFearlessStacks <= 0)
			{
				return _isCurrentlyFearless;
			}
			return true;
		}
	}

	public override void Start()
	{
		base.Start();
		// The footstep override below only plays the emitter, so this material value is never
		// replaced by the ground material.
		eventRef_footStep.SetParameter("material", 2f);
	}

	protected override void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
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
			if (networkBehaviour == null)
			{
				Debug.Log("behaviour was nulled before it was tracked in the achievement in ai_statemachineboar OnDeath");
			}
			else
			{
				AchievementHandler.AddEntityKillByType(networkBehaviour.behaviourType);
			}
		}
	}

	private void Animation_ChargeLoad()
	{
		RuntimeManager.PlayOneShotSafe(eventRef_ChargeLoad, base.transform.position);
	}

	protected override void Animation_Footstep()
	{
		eventRef_footStep.Play();
	}

	public bool IsStillAlive()
	{
		if (currentState != deadState)
		{
			// Alive means both outside deadState and not reported dead by the network entity.
			return !networkBehaviour.networkEntity.IsDead;
		}
		return false;
	}

	protected override void Animation_Damage(float damage)
	{
		if (IsCurrentlyFearless)
		{
			RuntimeManager.PlayOneShotSafe(eventRef_takeDamageNoSqueal, base.transform.position);
		}
		else
		{
			base.Animation_Damage(damage);
		}
	}

	protected override void OnSwitchDamageTakenState()
	{
		if (!IsCurrentlyFearless)
		{
			base.OnSwitchDamageTakenState();
		}
	}

	/// <summary>
	/// Setting the flag also replaces the stack count, which defaults to 0.
	/// </summary>
	public void SetIsCurrentlyFearless(bool value, int fearlessStacks = 0)
	{
		_isCurrentlyFearless = value;
		SetFearlessStacks(fearlessStacks);
	}

	public void SetFearlessStacks(int stacks)
	{
		currentFearlessStacks = stacks;
	}

	/// <summary>
	/// Stacks are added, so a negative value removes them. The count can drop below zero, and the
	/// flag then decides.
	/// </summary>
	public void ModifyFearlessStacks(int stacks)
	{
		currentFearlessStacks += stacks;
	}
}
