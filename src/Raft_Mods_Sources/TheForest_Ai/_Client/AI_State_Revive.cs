/*
 * Revive state that re-enables a pickup collider while active and moves to doneRevivingState once
 * its timer passes the cooldown. On exit it restores the animal's health to its maximum and
 * disables the collider again.
 */
using UnityEngine;

public class AI_State_Revive : AI_State
{
	[SerializeField]
	public TimerEventer reviveTimer;

	public AI_State doneRevivingState;

	public Collider pickupColliderToReset;

	private AI_StateMachine_Animal stateMachine_Animal;

	protected override void Awake()
	{
		base.Awake();
		// The cast yields null when the machine is not an animal state machine.
		stateMachine_Animal = stateMachine as AI_StateMachine_Animal;
	}

	public override void UpdateState()
	{
		base.UpdateState();
		reviveTimer.DoUpdate(Time.deltaTime, false);
		if (reviveTimer.IsTimeBeyondCooldown())
		{
			stateMachine.ChangeState(doneRevivingState);

			// The timer is reset after the state change so a later visit starts from zero.
			reviveTimer.ResetTimer();
		}
	}

	public override void EnterState()
	{
		base.EnterState();
		if (pickupColliderToReset != null)
        {
			pickupColliderToReset.enabled = true;
			pickupColliderToReset.gameObject.SetActiveSafe(true);
		}
	}

	public override void ExitState()
	{
		// Health is restored on every exit, whichever state follows.
		OnRevive();
		if (pickupColliderToReset != null)
		{
			pickupColliderToReset.enabled = false;
			pickupColliderToReset.gameObject.SetActiveSafe(false);
		}
		base.ExitState();
	}

	public void OnRevive()
	{
		Stat_Health stat_health = stateMachine_Animal.networkBehaviour.networkEntity.stat_health;
		stat_health.Value = stat_health.Max;
	}

	/// <summary>
	/// Saved through RGD_AI_Revive so this state can be stored and restored.
	/// </summary>
	public override RGD_AI_State SaveState()
    {
        return new RGD_AI_Revive(this);
    }
}
