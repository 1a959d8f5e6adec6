/*
 * Winds the boar up before a charge on top of the base channel timer, which decides when
 * ChargeFinished runs. Each ChannelCharge call turns the model toward the target. In lock-on mode
 * the timer counts only once the model faces within chargeDirectionAngleMargin of the target, and
 * turning then stops. Otherwise turning never stops, and ChargeFinished waits until the angle is
 * within the margin. On exit, the model's forward becomes the boar's ChargeDirection and the
 * fearless flag is cleared.
 */
using UnityEngine;

public class AI_State_Boar_ChargeUp : AI_State_ChargeUp
{
	[SerializeField] AI_Movement movement;

	[SerializeField] float chargeDirectionAngleMargin = 10;
	[SerializeField] float rotationSpeed = 10;

	[Space(10)]
	[SerializeField] bool lockOnMode = true;
	[SerializeField] bool isFearlessInState = true;
	[SerializeField] bool ignoreYPositioning = true;

	AI_StateMachine_Boar boarSM;
	/// <summary>
	/// Latches true once the boar is aimed and is cleared only by ResetState, so a target that
	/// moves afterwards is not tracked.
	/// </summary>
	bool isLockedOn;

	protected override void Awake()
	{
		base.Awake();

		boarSM = stateMachine as AI_StateMachine_Boar;
	}

    public override void EnterState()
	{
		base.EnterState();

		if (isFearlessInState)
		{
			boarSM.SetIsCurrentlyFearless(true, 1);
		}
	}

    public override void ExitState()
    {
        base.ExitState();

		// This is read after turning has ended, so the charge follows the direction the model
		// finally faced.
		boarSM.ChargeDirection = movement.model.forward;

		FMODUnity.RuntimeManager
			.PlayOneShotSafe(boarSM.eventRef_ChargeUpDone, stateMachine.transform.position);

		if (isFearlessInState)
		{
			boarSM.SetIsCurrentlyFearless(false, 0);
		}
    }

    public override void ResetState()
	{
		base.ResetState();
		isLockedOn = false;
	}

	protected override void IncrementChannelTimer()
	{
		if(lockOnMode && !isLockedOn)
		{
			return;
		}

		base.IncrementChannelTimer();
	}

    protected override void ChannelCharge()
    {
		if(boarSM.enemyTarget == null)
		{
			boarSM.ChangeState(boarSM.defaultState);
			return;
		}

		base.ChannelCharge();

		if (lockOnMode)
		{
			if (IsInAngle(ignoreYPositioning))
			{
				isLockedOn = true;
			}

			if (isLockedOn)
			{
				return;
			}
		}

		Vector3 lookPoint = boarSM.enemyTarget.transform.position;

		if(ignoreYPositioning)
		{
			lookPoint.y = movement.model.position.y;
		}

		movement.Look(movement.model, lookPoint, rotationSpeed);
	}

	protected override void ChargeFinished()
	{
		if (!lockOnMode)
		{
			if (!IsInAngle(ignoreYPositioning))
			{
				return;
			}
		}

		base.ChargeFinished();
	}

	bool IsInAngle(bool ignoreY)
	{
		if (boarSM.enemyTarget == null)
		{
			return false;
		}

		Vector3 targetDirection;

		if(ignoreY)
		{
			Vector3 xzPlayerPos = boarSM.enemyTarget.transform.position;
			// Flattening both positions to y = 0 judges aim by heading alone. For example, with a
			// margin of 10 the yaw difference must be under 10 degrees, whatever the height gap.
			xzPlayerPos.y = 0;

			Vector3 xzBoarPos = movement.model.position;
			xzBoarPos.y = 0;

			targetDirection = xzPlayerPos - xzBoarPos;
		}
		else
		{
			targetDirection = boarSM.enemyTarget.transform.position - movement.model.position;
		}

		float angle = Vector3.Angle(targetDirection, movement.model.forward);

		if (angle < chargeDirectionAngleMargin)
		{
			return true;
		}

		return false;
	}
}
