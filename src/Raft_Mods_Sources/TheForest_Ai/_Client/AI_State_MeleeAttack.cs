/*
 * Drives a melee attacker's behaviour state. On the host, each update picks the nearest player and
 * decides between chasing and standing. It then either hands off to another configured state,
 * starts an attack once the cooldown has elapsed and the target is within the attack angle, or
 * turns toward the target. The hit itself is resolved in Attack, which runs when the animator
 * controller raises the attack animation event, or straight from StartAttack when no attack
 * parameter is configured; Attack re-checks range and angle before dealing damage through the
 * network host. The flags doingAttackAnimation and doingAnimation gate new attacks, target
 * switching and out-of-range exits. canAttack is cleared when a swing starts and set again by
 * ResetAttackCooldown, which is scheduled with Invoke. Non-host peers only ease the animator
 * "Speed" value and play the attack effects when the event arrives.
 */
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.Serialization;

public class AI_State_MeleeAttack : AI_State
{
	/// <summary>
	/// Base delay in seconds between attack starts; GetNewAttackCooldown adds a random offset to
	/// it.
	/// </summary>
	[SerializeField] private float attackCooldown = 1f;

	[SerializeField]
	[Tooltip("Determines how close to target we need to be start attack animation")]
	protected float startAttackRange = 1.5f;

	[Tooltip("Determines how far into the attack it will reach")]
	[SerializeField]
	protected float effectiveAttackRange = 1.7f;

	[FormerlySerializedAs("finishAttackRange")]
	[SerializeField]
	[Tooltip("If target is more than this distance away during attack animation, switch to outOfRangeState")]
	protected float abortAttackRange = 1.5f;

	[SerializeField]
	protected float attackDamage = 10f;

	[Tooltip("Maximum angle between forward and target that counts as hit")]
	[SerializeField]
	protected float attackAngle = 10f;

	[SerializeField]
	protected float chaseMovementSpeed = 1f;

	[SerializeField]
	protected float chaseDistance = 5f;

	[SerializeField]
	private MovementType chaseAttackMovementType = MovementType.NavmeshAgent;

	[SerializeField]
	protected bool rotateTowardsTarget = true;

	[SerializeField]
	private float rotationSpeed = 5f;

	[SerializeField]
	private float rotationSpeedWhenAttacking = 5f;

	[SerializeField]
	protected string attackAnimationParameter = string.Empty;

	[SerializeField]
	private string endAttackAnimationParameter = string.Empty;

	[SerializeField]
	protected AI_State noTargetState;

	[SerializeField]
	protected AI_State outOfRangeState;

	[SerializeField]
	protected AI_State noVisionState;

	[SerializeField]
	protected AI_State attackDoneAlternateState;

	/// <summary>
	/// Lower bound of the random cooldown offset; for example, a cooldown of 1 with offsets -0.2 to
	/// 0.3 gives a delay between 0.8 and 1.3 seconds.
	/// </summary>
	[SerializeField]
	private float minAttackCooldownOffset;

	[SerializeField]
	private float maxAttackCooldownOffset;

	[SerializeField]
	protected bool chaseWhileAttacking;

	[SerializeField]
	protected AnimatorController animatorController;

	[SerializeField]
	private ParticleSystem attackParticles;

	[EventRef]
	[SerializeField]
	private string eventRef_attack;

	/// <summary>
	/// Cleared by StartAttack on the host and set back by the Invoke-scheduled ResetAttackCooldown,
	/// so a new swing can only begin once the cooldown has run out.
	/// </summary>
	private bool canAttack = true;

	/// <summary>
	/// True from the start of a swing until Attack resolves it or AbortAttack cancels it; while it
	/// is set, SwitchTargetPlayer keeps the current target.
	/// </summary>
	protected bool doingAttackAnimation;

	/// <summary>
	/// Covers the whole animation; when an end parameter exists, it stays true after the hit until
	/// the end event arrives, so the return movement finishes before another attack or an
	/// out-of-range exit.
	/// </summary>
	protected bool doingAnimation;

	protected bool hasAttackAnimationParameter;

	protected bool hasEndAttackAnimationParameter;

	/// <summary>
	/// Set after the first resolved attack in this visit to the state; on the next ready check it
	/// sends the state machine to attackDoneAlternateState, if one is set.
	/// </summary>
	private bool hasAttacked;

	/// <summary>
	/// Recorded on entry and used as the anchor for the chaseDistance leash.
	/// </summary>
	private Vector3 startChasePosition;

	protected Network_Host networkHost;

	protected Network_Player targetPlayer;

	private SoundManager soundManager;

	[EventRef]
	[SerializeField]
	private string eventRef_successfullAttack = string.Empty;

	[SerializeField]
	private float successfullAttackSoundCooldown;

	private float successfullAttackTimeStamp;

	protected override void Start()
	{
		base.Start();
		canAttack = true;
		// Cached once so per-frame checks avoid repeated string tests.
		hasAttackAnimationParameter = !string.IsNullOrEmpty(attackAnimationParameter);
		hasEndAttackAnimationParameter = !string.IsNullOrEmpty(endAttackAnimationParameter);

		if (animatorController != null)
		{
			// The subscription lasts for the component's lifetime, so OnAnimationEvent filters on
			// active.
			animatorController.OnAnimationEvent += OnAnimationEvent;
		}

		soundManager = ComponentManager<SoundManager>.Value;
	}

	public override void EnterState()
	{
		base.EnterState();
		if (networkHost == null)
		{
			networkHost = ComponentManager<Network_Host>.Value;
		}

		// Only the host runs attack logic, so only the host resets the per-visit flags and the
		// chase anchor.
		if (Dravelin_Network.IsHost)
		{
			hasAttacked = false;
			doingAttackAnimation = (doingAnimation = false);
			startChasePosition = stateMachine.transform.position;
		}

		// Chasing needs the NavMesh agent; otherwise the attacker stands still.
		if (chaseWhileAttacking && stateMachine.movement.agent != null)
		{
			stateMachine.movement.SetMovementType(MovementType.NavmeshAgent);
		}
		else
		{
			stateMachine.movement.SetMovementType(MovementType.None);
		}

		// Without a pending ResetAttackCooldown nothing else would set canAttack back to true, so
		// it is restored here on entry.
		if (Dravelin_Network.IsHost && !canAttack && !IsInvoking("ResetAttackCooldown"))
		{
			canAttack = true;
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		if (Dravelin_Network.IsHost)
		{
			doingAttackAnimation = false;
			doingAnimation = false;
		}
	}

	public override void UpdateState()
	{
		base.UpdateState();
		if (Dravelin_Network.IsHost) // Handle attack and chase speeds
		{
			// With no player found, SwitchTargetPlayer aborts any swing and moves to
			// noTargetState.
			Network_Player closestPlayer = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
			if (closestPlayer == null)
			{
				SwitchTargetPlayer(null);
				return;
			}

			SwitchTargetPlayer(closestPlayer);
			if (!(targetPlayer != null))
			{
				return;
			}

			float distance = Vector3.Distance(base.transform.position, targetPlayer.FeetPosition);
			// Chasing happens only when chasing while attacking is enabled and the target is
			// beyond startAttackRange; otherwise the attacker stands and attacks.
			bool isChaseState = chaseWhileAttacking && distance > startAttackRange;
			if (isChaseState)
			{
				// Leash check: with chaseDistance 5, once the attacker is 5 units from where it
				// entered the state, it aborts, stops and switches to outOfRangeState.
				if (Vector3.Distance(stateMachine.transform.position, startChasePosition) >= chaseDistance)
				{
					AbortAttack();
					if (stateMachine.movement.agent != null)
                    {
						stateMachine.movement.agent.StopSafe();
					}
					stateMachine.ChangeState(outOfRangeState);
					return;
				}

				if (animatorController != null && animatorController.animator != null)
				{
					// Eases the animator speed toward 2 at 4 units per second, so going from 0 to
					// 2 takes half a second.
					animatorController.SetFloat("Speed", Mathf.MoveTowards(animatorController.animator.GetFloat("Speed"), 2f, Time.deltaTime * 4f));
				}

				HandleChaseAttackMovement(targetPlayer.FeetPosition, chaseAttackMovementType);
			}
			else
			{
				if (animatorController != null && animatorController.animator != null)
				{
					animatorController.SetFloat("Speed", Mathf.MoveTowards(animatorController.animator.GetFloat("Speed"), 0f, Time.deltaTime * 4f));
				}

				if (stateMachine.movement.agent != null)
				{
					stateMachine.movement.agent.StopSafe();
				}
			}

			// Before a swing starts, the attacker leaves as soon as the target is beyond
			// startAttackRange. During a swing it leaves only beyond abortAttackRange, and only
			// when no end parameter is configured.
			if (outOfRangeState != null && !isChaseState)
			{
				if (distance > startAttackRange && !doingAttackAnimation && !doingAnimation)
				{
					stateMachine.ChangeState(outOfRangeState);
					return;
				}

				if (distance > abortAttackRange && doingAttackAnimation && !hasEndAttackAnimationParameter)
				{
					AbortAttack();
					stateMachine.ChangeState(outOfRangeState);
					return;
				}
			}

			if (noVisionState != null && !Helper.HasVisionToPlayer(targetPlayer, base.transform.position, false, QueryTriggerInteraction.Ignore))
			{
				stateMachine.ChangeState(noVisionState);
				return;
			}

			// An attack starts only when the attacker is standing, idle and off cooldown; after
			// the first attack, an alternate state, if set, takes the place of a second one.
			if (!isChaseState && !doingAnimation && !doingAttackAnimation && canAttack)
			{
				if (hasAttacked && attackDoneAlternateState != null)
				{
					stateMachine.ChangeState(attackDoneAlternateState);
					return;
				}
				if (WithinAttackAngle(targetPlayer))
				{
					StartAttack(targetPlayer);
				}
			}

			if (rotateTowardsTarget && !isChaseState)
			{
				// Uses the attacking rotation speed mid-swing; a speed of 0 turns rotation off.
				float num = (doingAttackAnimation ? rotationSpeedWhenAttacking : rotationSpeed);
				if (num != 0f)
				{
					Transform model = stateMachine.movement.model;
					Vector3 position = stateMachine.transform.position;
					Vector3 feetPosition = targetPlayer.FeetPosition;
					// Flattening the target to the attacker's height makes the look rotation yaw
					// only.
					feetPosition.y = position.y;
					Vector3 vector = feetPosition - position;
					// Rigidbody_LookObstruction turns the whole transform; every other listed
					// movement type turns only the model.
					switch (chaseAttackMovementType)
					{
						case MovementType.Translate:
						case MovementType.NavmeshAgent:
						case MovementType.CharacterController:
						case MovementType.None:
						case MovementType.GoldenRule:
						case MovementType.Translate_Simple:
						case MovementType.Rigidbody:
							{
								model.rotation = Quaternion.Lerp(model.rotation, Quaternion.LookRotation(vector, Vector3.up), Time.deltaTime * num);
								break;
							}
						case MovementType.Rigidbody_LookObstruction:
							{
								stateMachine.transform.rotation = Quaternion.Lerp(stateMachine.transform.rotation, Quaternion.LookRotation(vector, Vector3.up), Time.deltaTime * num);
								break;
							}
					}
				}
			}
		}
		else if (chaseWhileAttacking)
		{
			Network_Player closestPlayer2 = Helper.ClosestPlayerToPoint(stateMachine.transform.position, false);
			if (closestPlayer2 != null)
			{
				if (Vector3.Distance(base.transform.position, closestPlayer2.FeetPosition) > startAttackRange)
				{
					if (animatorController != null && animatorController.animator != null)
					{
						animatorController.SetFloat("Speed", Mathf.MoveTowards(animatorController.animator.GetFloat("Speed"), 2f, Time.deltaTime * 6f));
					}
				}
				else if (animatorController != null && animatorController.animator != null)
				{
					animatorController.SetFloat("Speed", Mathf.MoveTowards(animatorController.animator.GetFloat("Speed"), 0f, Time.deltaTime * 6f));
				}
			}
		}
	}

	private void OnAnimationEvent(string animationEventName)
	{
		// Animation events keep arriving while other states are active, so they are ignored here.
		if (!active)
        {
			return;
        }
		// Handle attack animation events
		if (Dravelin_Network.IsHost)
		{
			// On the host, the attack event resolves the hit and the end event releases
			// doingAnimation.
			if (animationEventName == attackAnimationParameter)
			{
				Attack(targetPlayer);
				return;
			}
			if (animationEventName == endAttackAnimationParameter)
			{
				doingAnimation = false;
				return;
			}
		}
		else if (animationEventName == attackAnimationParameter)
		{
			Attack(targetPlayer);
			return;
		}
	}

	protected virtual float GetAttackDamage()
	{
		return attackDamage;
	}

	protected virtual void StartAttack(Network_Player player)
	{
		if ((player == null))
		{
			return;
		}

		if (animatorController != null && animatorController.animator != null)
		{
			// Cancel out of ending animation if we've already cooled it down manually
			animatorController.animator.ResetTrigger("Abort");
		}

		if (Dravelin_Network.IsHost)
		{
			// The cooldown is timed from the start of the swing, not from the hit.
			canAttack = false;
			Invoke("ResetAttackCooldown", GetNewAttackCooldown());

			// With no attack parameter configured, the hit is resolved at once through the same
			// handler that animation events use.
			if (!hasAttackAnimationParameter)
            {
				if (animatorController != null)
				{
					animatorController.SetTrigger(attackAnimationParameter);
				}
				// Do attack logic directly from here
				OnAnimationEvent(attackAnimationParameter);
				return;
			}

			doingAttackAnimation = true;
			doingAnimation = true;
			if (animatorController != null)
			{
				animatorController.SetTrigger(attackAnimationParameter);
			}
		}
	}

	protected virtual void Attack(Network_Player player)
	{
		// Play attack SFX always
		if (attackParticles != null)
		{
			attackParticles.Play();
		}

		RuntimeManager.PlayOneShotSafe(eventRef_attack, transform.position);

		if (player == null)
        {
			return;
        }

		if (Dravelin_Network.IsHost) // Server-only logic
		{
			// The hit is re-checked at impact. For example, with startAttackRange 1.5 and
			// effectiveAttackRange 1.7, a target can step back 0.2 units during the swing and
			// still be hit, but it must also be within the attack angle.
			if (Vector3.Distance(stateMachine.transform.position, player.FeetPosition) <= effectiveAttackRange && WithinAttackAngle(player))
			{
				// The success sound plays only when more than successfullAttackSoundCooldown
				// seconds have passed since the last one and an event is configured.
				if (Time.time - successfullAttackTimeStamp > successfullAttackSoundCooldown && eventRef_successfullAttack != string.Empty)
				{
					// Networked to ensure headset gets sound inside the raft
					soundManager.PlayOneShotNetworked(eventRef_successfullAttack, stateMachine.transform.position);
					successfullAttackTimeStamp = Time.time;
				}

				networkHost.DamageEntity(player.Stats, null, GetAttackDamage(), player.transform.position, Vector3.up, EntityType.Enemy, null);

				// A killing blow reports the animal type to analytics, provided the attacker has
				// an AI_NetworkBehaviour parent.
				if (player.Stats.IsDead)
				{
					AI_NetworkBehaviour animal = GetComponentInParent<AI_NetworkBehaviour>();

					if (animal != null)
					{
						// Analytics
						var eventParameterData= new Dictionary<string, object>()
						{
							{"AnimalType", animal.behaviourType }
						};

						AnalyticsHelper.CustomEventString(AnalyticsEvent.ANIMAL_KILLPLAYER, eventParameterData);
					}
				}
			}

			// The swing counts as resolved whether it hit or missed. doingAnimation is held until
			// the end event only when an end parameter exists.
			hasAttacked = true;
			doingAttackAnimation = false;
			if (!hasEndAttackAnimationParameter) // To allow us to animate the return movement
			{
				doingAnimation = false;
			}
		}
	}

	private void ResetAttackCooldown()
	{
		canAttack = true;
	}

	private void SwitchTargetPlayer(Network_Player player)
	{
		// Losing every target aborts any swing in progress so the animator receives "Abort" before
		// the state change.
		if (player == null)
		{
			if (doingAttackAnimation)
			{
				AbortAttack();
			}
			stateMachine.ChangeState(noTargetState);
			return;
		}

		// Don't change target mid-attack
		if (targetPlayer != player && !doingAttackAnimation)
		{
			targetPlayer = player;
		}
	}

	private bool WithinAttackAngle(Network_Player player)
	{
		// An angle of 0 turns the facing check off.
		if (attackAngle == 0f)
		{
			return true;
		}

		// The angle is measured from the model, not the root transform, and the comparison is
		// strict.
		return Helper.GetAngleBetweenObjects(stateMachine.movement.model, player.transform, true) < attackAngle;
	}

	private float GetNewAttackCooldown()
	{
		return attackCooldown + Random.Range(minAttackCooldownOffset, maxAttackCooldownOffset);
	}

	private void HandleChaseAttackMovement(Vector3 targetPoint, MovementType chaseAttackMovement)
	{
		// Movement types without a case here (None, CharacterController, Rigidbody) do not move
		// the attacker while chasing.
		switch (chaseAttackMovement)
		{
			case MovementType.Translate:
				{
					stateMachine.movement.MoveLookObstruction_Translate(stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
					break;
				}
			case MovementType.NavmeshAgent:
				{
					stateMachine.movement.MoveLook_Navmesh(targetPlayer.FeetPosition, stateMachine.movement.MovementSpeed);
					break;
				}
			case MovementType.Rigidbody_LookObstruction:
				{
					// Movement speed eases toward chaseMovementSpeed and rotation speed toward
					// half of it before the rigidbody step.
					stateMachine.movement.LerpMovementSpeedTowards(chaseMovementSpeed, 1f, stateMachine.movement.MovementSpeed);

					stateMachine.movement.LerpRotationSpeedTowards(chaseMovementSpeed / 2f, 1f, stateMachine.movement.RotationSpeed);

					stateMachine.movement.MoveLookObstruction_RigidBodyMove(stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed, stateMachine.rigid);
					break;
				}
			case MovementType.GoldenRule:
				{
					stateMachine.movement.GoldenRuleMovement(targetPoint, stateMachine.rigid, stateMachine.movement.MovementSpeed);
					break;
				}
			case MovementType.Translate_Simple:
				{
					stateMachine.movement.MoveLook_Translate(stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
					break;
				}
		}
	}

	protected virtual void AbortAttack()
	{
		if (animatorController != null)
		{
			// StartAttack resets this trigger so a pending abort does not cancel the next swing.
			animatorController.SetTrigger("Abort");
		}
		doingAttackAnimation = false;
		doingAnimation = false;
	}
}
