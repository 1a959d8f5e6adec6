/*
 * Melee attack that leaps at the player on the host. StartAttack sets chargingJump and starts the
 * jump coroutine, which waits until Attack clears the flag. Attack then opens the damage box for
 * jumpTime while the coroutine moves the body along a curve to a navmesh point near the player's
 * feet over the same jumpTime. After landing and stunDelay the attack flags are cleared, and a
 * player closer than minJumpDistance sends the machine to toCloseToJumpState when one is set.
 */
using System.Collections;
using UnityEngine;

public class AI_State_MeleeAttack_Jump : AI_State_MeleeAttack
{
	[SerializeField]
	[Tooltip("Switches to this state if distance to target is less then minJumpDistance")]
	private AI_State toCloseToJumpState;

	[SerializeField]
	private float minJumpDistance = 1f;

	[SerializeField]
	private float jumpHeight = 1f;

	[SerializeField]
	private float jumpTime = 1f;

	[SerializeField]
	private float maxYDiff = 1.5f;

	[SerializeField]
	private float extraJumpDistance;

	[SerializeField]
	private float stunDelay = 0.5f;

	[SerializeField]
	private DamageBox damageBox;

	private bool chargingJump;

	protected override void Awake()
	{
		base.Awake();
		// The damage is set once here and truncated to int, so a damage of 3.7 gives 3.
		damageBox.SetDamageAmount((int)GetAttackDamage());
	}

	public override void EnterState()
	{
		base.EnterState();
		damageBox.SetDamageBoxActive(false, false);
		// Lets the host switch straight to toCloseToJumpState if the nearest player within
		// startAttackRange is already too close.
		if (Dravelin_Network.IsHost && HasToCloseToJumpState())
		{
			Network_Player network_Player = Helper.ClosestPlayerToPoint(stateMachine.transform.position, startAttackRange);
			if (network_Player != null)
			{
				HandleTargetCloseCheck(network_Player);
			}
		}
	}

	public override void ExitState()
	{
		base.ExitState();
		damageBox.SetDamageBoxActive(false, false);
		StopAllCoroutines();
		chargingJump = false;
	}

	protected override void StartAttack(Network_Player player)
	{
		base.StartAttack(player);
		damageBox.SetDamageBoxActive(false, false);
		if (Dravelin_Network.IsHost)
		{
			chargingJump = true;
			StartCoroutine(JumpAttack(player));
		}
	}

	protected override void Attack(Network_Player player)
	{
		// If line of sight is lost by the time Attack runs, the leap is dropped and the machine
		// falls back to outOfRangeState.
		if (Dravelin_Network.IsHost && !Helper.HasVisionToPlayer(player, base.transform.position, true, QueryTriggerInteraction.Ignore))
		{
			AbortAttack();
			stateMachine.ChangeState(outOfRangeState);
			return;
		}
		chargingJump = false;
		damageBox.SetDamageBoxActive(true, true);
		// Cancelling first stops an earlier pending timer from closing this new window early.
		CancelInvoke("DisableDamageBox");
		Invoke("DisableDamageBox", jumpTime);
	}

	protected override void AbortAttack()
	{
		base.AbortAttack();
		StopAllCoroutines();
		chargingJump = false;
		rotateTowardsTarget = true;
	}

	private void DisableDamageBox()
	{
		damageBox.SetDamageBoxActive(false, false);
	}

	private IEnumerator JumpAttack(Network_Player player)
	{
		if (!(player == null))
		{
			while (chargingJump)
			{
				yield return null;
			}
			Vector3 startPosition = stateMachine.transform.position;
			Vector3 targetPosition = Helper.GetClosestPointOnNavMesh(player.FeetPosition, 2f);
			if (extraJumpDistance > 0f)
			{
				targetPosition = Helper.GetClosestPointOnNavMeshInDirectionTo(startPosition, targetPosition, extraJumpDistance, 0.2f, 3f);
			}
			// The jump aborts when the navmesh point is over 2 units above or below the feet, or
			// more than maxYDiff above the body. Drops are not limited: with maxYDiff 1.5, a
			// target 2 up aborts and a target 3 down is allowed.
			float num = Mathf.Abs(targetPosition.y - player.FeetPosition.y);
			float num2 = targetPosition.y - stateMachine.transform.position.y;
			if (num > 2f || (num2 > 0f && num2 > maxYDiff))
			{
				AbortAttack();
				stateMachine.ChangeState(outOfRangeState);
				yield break;
			}
			float startTime = Time.time;
			float normalizedTime = 0f;
			float num3 = Vector3.Distance(startPosition, targetPosition);
			// Arc height scales with distance: a 2-unit jump with startAttackRange 4 and
			// jumpHeight 1 peaks at 0.5.
			float currentJumpHeight = num3 / startAttackRange * jumpHeight;
			rotateTowardsTarget = false;
			while (normalizedTime < 1f)
			{
				normalizedTime = Mathf.Clamp01((Time.time - startTime) / jumpTime);
				stateMachine.transform.position = Helper.GetBezierCurveValue(startPosition, targetPosition, currentJumpHeight, normalizedTime);
				yield return null;
			}
			yield return new WaitForSeconds(stunDelay);
			if (!hasEndAttackAnimationParameter)
			{
				doingAnimation = false;
			}
			doingAttackAnimation = false;
			rotateTowardsTarget = true;
			HandleTargetCloseCheck(player);
		}
	}

	private bool HandleTargetCloseCheck(Network_Player player)
	{
		if (player == null)
		{
			return false;
		}
		if (HasToCloseToJumpState() && Vector3.Distance(stateMachine.transform.position, player.FeetPosition) < minJumpDistance)
		{
			stateMachine.ChangeState(toCloseToJumpState);
			return true;
		}
		return false;
	}

	private bool HasToCloseToJumpState()
	{
		return toCloseToJumpState != null;
	}
}
