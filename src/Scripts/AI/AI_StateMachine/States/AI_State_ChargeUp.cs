using UnityEngine;

public class AI_State_ChargeUp : AI_State
{
	[SerializeField] float chargeUpTime = 1.5f;
	[SerializeField] AI_State chargeDoneState;

	protected float channelTimer;

	public override void EnterState()
	{
		base.EnterState();

		ResetState();
		stateMachine.movement.SetMovementType(MovementType.None);
	}

	public override void ExitState()
	{
		base.ExitState();

		ResetState();
	}

	public override void UpdateState()
	{
		base.UpdateState();

		if (Dravelin_Network.IsHost)
		{
			ChannelCharge();
		}
	}

	public virtual void ResetState()
	{
		channelTimer = 0;
	}

	protected virtual void ChannelCharge()
	{
		IncrementChannelTimer();

		if (channelTimer >= chargeUpTime)
		{
			ChargeFinished();
		}
	}

	protected virtual void IncrementChannelTimer()
	{
		channelTimer += Time.deltaTime;
	}

	protected virtual void ChargeFinished()
	{
		stateMachine.ChangeState(chargeDoneState);
	}
}
