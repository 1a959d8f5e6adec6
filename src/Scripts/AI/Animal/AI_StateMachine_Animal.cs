/*
 * Base state machine for networked animals. Start registers the animal's pickup item with the
 * network ID registry and subscribes to damage events, and OnDestroy undoes both. OnDamageTaken
 * plays hit or deflect effects and fires the hurt animation. It then either runs the death path
 * (OnDeath, EnablePickup, then deadState) or moves to the damage-taken state, and only the host
 * changes state. Subclasses change this flow through the virtual hooks. The two message classes
 * carry animator trigger names, and a fixed-point position, rotation and state index, to other
 * peers.
 */
using System;
using FMODUnity;
using UnityEngine;

public class AI_StateMachine_Animal : AI_StateMachine
{
	public AI_NetworkBehaviour_Animal networkBehaviour;

	public AnimatorController animController;

	public AI_State deadState;

	public AI_State decayState;

	public AI_State damageTakenState;

	public PickupItem pickupItem;

	[EventRef]
	[SerializeField]
	protected string eventRef_idle = string.Empty;

	[SerializeField]
	[EventRef]
	protected string eventRef_takeDamage = string.Empty;

	[SerializeField]
	[EventRef]
	protected string eventRef_deflectDamage = string.Empty;

	[SerializeField]
	private string takeDamageParticleName = "Blood_Spear";

	[SerializeField]
	private string deflectDamageParticleName = "Particle_DamageDeflect";

	[SerializeField]
	[Tooltip("Will animation be played from animation event or just immedietly when taking damage")]
	protected bool playDamageFromAnimation;

	[SerializeField]
	public StudioEventEmitter eventRef_footStep = null;

	/// <summary>
	/// Animator parameters are saved here in OnDisable and loaded back in OnEnable, so a re-enabled
	/// animal resumes with the same values.
	/// </summary>
	private AnimatorStorage animatorStorage = default(AnimatorStorage);

	public override void Start()
	{
		base.Start();
		if ((bool)pickupItem && (bool)pickupItem.networkID)
		{
			// The pickup's ID takes the AI's object index before AddNetworkID, so it is registered
			// under the same index as the animal.
			pickupItem.networkID.ObjectIndex = networkBehaviour.ObjectIndex;
			NetworkIDManager.AddNetworkID(pickupItem.networkID, typeof(PickupItem_Networked));
			if (Dravelin_Network.IsHost)
			{
				// Only the host listens for pickups, because only the host announces the removal
				// in OnPickedUp.
				pickupItem.networkID.OnPickedUp += OnPickedUp;
			}
		}
		networkBehaviour.networkEntity.OnDamageTakenEvent += OnDamageTaken;
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Mirrors Start: the pickup ID is unregistered and the host-only subscription is removed.
		if ((bool)pickupItem && (bool)pickupItem.networkID)
		{
			NetworkIDManager.RemoveNetworkID(pickupItem.networkID);
			if (Dravelin_Network.IsHost)
			{
				pickupItem.networkID.OnPickedUp -= OnPickedUp;
			}
		}
		networkBehaviour.networkEntity.OnDamageTakenEvent -= OnDamageTaken;
	}

	private void OnEnable()
	{
		if ((bool)animController && (bool)animController.animator)
		{
			animController.animator.LoadAnimatorParameters(animatorStorage);
		}
	}

	private void OnDisable()
	{
		if ((bool)animController && (bool)animController.animator)
		{
			animController.animator.SaveAnimatorParameters(ref animatorStorage);
		}
	}

	protected override void UpdateStateMachine()
	{
		base.UpdateStateMachine();
		if ((bool)(UnityEngine.Object)eventRef_footStep)
		{
			float @float = animController.GetFloat("Speed");
			// The animator's Speed is halved before it reaches the footstep emitter; e.g. Speed 4
			// sets the speed parameter to 2.
			eventRef_footStep.SetParameter("speed", @float / 2f);
		}
	}

	protected virtual void OnPickedUp()
	{
		if (Dravelin_Network.IsHost)
		{
			NetworkIDManager.SendIDBehaviourDead(networkBehaviour.ObjectIndex, typeof(AI_NetworkBehaviour), false);
		}
	}

	protected virtual void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageType)
	{
		// Damage of the zero EntityType plays no particles and no hurt trigger.
		if (damageType != 0)
		{
			// Positive damage plays the hit particle; zero or negative damage plays the deflect
			// particle, but only while the entity is invulnerable.
			if (damage > 0f && !string.IsNullOrEmpty(takeDamageParticleName))
			{
				ParticleManager.PlaySystem(takeDamageParticleName, hitPoint, Quaternion.LookRotation(hitNormal), true);
			}
			else if ((bool)networkBehaviour.networkEntity && networkBehaviour.networkEntity.IsInvurnerable && !string.IsNullOrEmpty(deflectDamageParticleName))
			{
				ParticleManager.PlaySystem(deflectDamageParticleName, hitPoint, Quaternion.LookRotation(hitNormal), true);
			}
		}
		// An animal already in deadState still shows hit particles but skips the animation, death
		// and state changes below.
		if (currentState == deadState)
		{
			return;
		}
		// Only the host fires the hurt animation trigger.
		if (Dravelin_Network.IsHost && damageType != 0 && damage > 0f && (bool)animController)
		{
			animController.SetTrigger("TakeDamage");
		}
		// With playDamageFromAnimation false the damage sound plays right away; when it is true
		// the sound is not played here.
		if (!playDamageFromAnimation && damage > 0f)
		{
			Animation_Damage(damage);
		}
		// OnDeath and EnablePickup run on every peer, but only the host moves into deadState.
		if (networkBehaviour.networkEntity.IsDead)
		{
			OnDeath(damageType);
			EnablePickup();
			if (Dravelin_Network.IsHost)
			{
				ChangeState(deadState);
			}
		}
		else if (Dravelin_Network.IsHost && !currentState.IsFearlessInState)
		{
			// A surviving animal switches to the damage-taken state on the host unless its current
			// state is marked fearless.
			OnSwitchDamageTakenState();
		}
	}

	/// <summary>
	/// Kills count toward achievements only when the damage came from a player.
	/// </summary>
	protected virtual bool ShouldAddAchievementProgressOnDeath(EntityType dmgDealerEntityType)
	{
		if (dmgDealerEntityType == EntityType.Player)
		{
			return true;
		}
		return false;
	}

	protected virtual void EnablePickup()
	{
		if ((bool)networkBehaviour.pickupItemChanneling)
		{
			networkBehaviour.pickupItemChanneling.SetPickupColliderState(true);
		}
	}

	protected virtual void Animation_Footstep()
	{
		// The ground material under the mover is passed as a float parameter before each footstep
		// sound.
		eventRef_footStep.SetParameter("material", (float)movement.GroundMaterial);
		eventRef_footStep.Play();
	}

	protected virtual void Animation_Damage(float damage)
	{
		if (damage > 0f)
		{
			RuntimeManager.PlayOneShotAttachedSafe(eventRef_takeDamage, base.gameObject);
		}
		else if ((bool)networkBehaviour.networkEntity && networkBehaviour.networkEntity.IsInvurnerable)
		{
			RuntimeManager.PlayOneShotAttachedSafe(eventRef_deflectDamage, base.gameObject);
		}
	}

	protected virtual void Animation_IdleSound(float chance)
	{
		// chance is a probability in 0..1; e.g. 0.25 plays the idle sound on about a quarter of
		// calls, and 0 never plays it.
		if (UnityEngine.Random.Range(0f, 1f) < chance)
		{
			RuntimeManager.PlayOneShotAttachedSafe(eventRef_idle, base.gameObject);
		}
	}

	protected virtual void OnDeath(EntityType damageType)
	{
	}

	protected virtual void OnSwitchDamageTakenState()
	{
		// Keeps the animal from re-entering the damage-taken state and from leaving deadState.
		if ((bool)damageTakenState && currentState != damageTakenState && currentState != deadState)
		{
			ChangeState(damageTakenState);
		}
	}

	protected override void OnWorldShift(Vector3 shift)
	{
		base.OnWorldShift(shift);
		if ((bool)networkBehaviour)
		{
			// The world shift has moved the transform, so the cached network position is synced to
			// the new coordinates.
			networkBehaviour.networkPosition = networkBehaviour.transform.position;
		}
	}
}
[Serializable]
public class Message_Animal_AnimTriggers : Message_NetworkBehaviour_ID
{
	public string[] anim_triggers;

	public Message_Animal_AnimTriggers(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, string[] p_anim_triggers)
		: base(type, behaviour, networkID_ObjectIndex)
	{
		anim_triggers = p_anim_triggers;
	}
}
[Serializable]
public class Message_Animal_Update : Message_NetworkBehaviour_ID
{
	public int x = 0;

	public int y = 0;

	public int z = 0;

	public int q = 0;

	public int w = 0;

	public int v = 0;

	public sbyte s;

	/// <summary>
	/// Coordinates are stored as integers scaled by 100. The cast truncates, so 1.239 is sent as
	/// 123 and reads back as 1.23.
	/// </summary>
	public Vector3 Position
	{
		get
		{
			return new Vector3((float)x / 100f, (float)y / 100f, (float)z / 100f);
		}
		set
		{
			x = (int)(value.x * 100f);
			y = (int)(value.y * 100f);
			z = (int)(value.z * 100f);
		}
	}

	public Vector3 Euler
	{
		get
		{
			return new Vector3((float)q / 100f, (float)w / 100f, (float)v / 100f);
		}
		set
		{
			q = (int)(value.x * 100f);
			w = (int)(value.y * 100f);
			v = (int)(value.z * 100f);
		}
	}

	/// <summary>
	/// Stored in an sbyte, so it holds only -128..127; -1 means the sender had no current state.
	/// </summary>
	public int StateMachineStateIndex
	{
		get
		{
			return s;
		}
		set
		{
			s = (sbyte)value;
		}
	}

	public Message_Animal_Update(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, AI_StateMachine_Animal stateMachineAnimal)
		: base(type, behaviour, networkID_ObjectIndex)
	{
		// A dead animal, or one without a movement model, sends its root rotation; otherwise it
		// sends the model's rotation.
		if (stateMachineAnimal.networkBehaviour.networkEntity.IsDead || !stateMachineAnimal.movement.model)
		{
			Euler = stateMachineAnimal.transform.eulerAngles;
		}
		else
		{
			Euler = stateMachineAnimal.movement.model.eulerAngles;
		}
		Position = stateMachineAnimal.transform.position;
		StateMachineStateIndex = (stateMachineAnimal.currentState ? ((int)stateMachineAnimal.currentState.stateIndex) : (-1));
	}

	public virtual void OnDeserialize(AI_StateMachine_Animal stateMachineAnimal)
	{
		if (!stateMachineAnimal)
		{
			return;
		}
		// With -1 the receiver keeps its own state. Otherwise it changes state only when the index
		// differs, so the same state is not restarted.
		if (StateMachineStateIndex != -1)
		{
			if (!stateMachineAnimal.currentState || (long)stateMachineAnimal.currentState.stateIndex != StateMachineStateIndex)
			{
				stateMachineAnimal.ChangeState((uint)StateMachineStateIndex);
			}
		}
	}
}
