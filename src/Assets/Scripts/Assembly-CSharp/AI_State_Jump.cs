/*
 * Scripted jump driven by the host. Entry fixes a start point and an end point length units ahead
 * along the flattened forward direction. Each update maps elapsed time through timeCurve to
 * progress, lerps along the ground line, and adds heightCurve as height. Only Translate_Simple
 * moves the transform. The state switches to nextState once progress reaches 1, and a gizmo draws
 * the arc while the object is selected.
 */
using UnityEngine;

public class AI_State_Jump : AI_State
{
	[SerializeField] private float length = 2;
	[SerializeField] private float jumpTime = 2;
	[SerializeField] private MovementType movementType;
	[SerializeField] private AnimationCurve heightCurve;
	[SerializeField] private AnimationCurve timeCurve;
	[SerializeField] private AI_State nextState;

	private Vector3 startPosition;
	private Vector3 endPosition;

	private float timer = 0;

	public override void EnterState()
	{
		base.EnterState();

		stateMachine.movement.SetMovementType(movementType);

		Vector3 directionVector = stateMachine.transform.forward;
		// Flattening keeps the jump level even when the AI is tilted; with forward (0,0.6,0.8) and
		// length 2, the end lies 2 units along (0,0,1).
		directionVector.y = 0;
		startPosition = stateMachine.transform.position;
		endPosition = startPosition + directionVector.normalized * length;
		timer = 0;
	}

	public override void UpdateState()
	{
		base.UpdateState();

		if (!Dravelin_Network.IsHost)
			return;

		timer += Time.deltaTime;

		// Time is clamped to 0..1 before sampling, so the exit below requires timeCurve to reach
		// 1; with jumpTime 2, one second in, the curve is read at 0.5.
		float sigmaValue = timeCurve.Evaluate(Mathf.Clamp01(timer / jumpTime));

		Vector3 required = Vector3.Lerp(startPosition, endPosition, sigmaValue);
		// heightCurve is sampled at the progress value, not at the raw time.
		required.y += heightCurve.Evaluate(sigmaValue);

		switch (movementType)
		{
		case MovementType.Translate_Simple:
			// LookRotation is skipped when the position would not change, as a zero direction
			// gives no facing.
			if(required - stateMachine.transform.position != Vector3.zero)
				stateMachine.transform.rotation = Quaternion.LookRotation(required - stateMachine.transform.position);
			stateMachine.transform.position = required;
			break;
		}

		if (sigmaValue >= 1 && nextState != null)
		{
			stateMachine.ChangeState(nextState);
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (!active)
			return;

		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(startPosition, 0.1f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(endPosition, 0.1f);

		// Unlike UpdateState, progress here is the raw time fraction without timeCurve.
		float sigmaValue = Mathf.Clamp01(timer / jumpTime);

		Vector3 required = Vector3.Lerp(startPosition, endPosition, sigmaValue);
		Vector3 updated = required;
		updated.y += heightCurve.Evaluate(sigmaValue);
		Gizmos.color = Color.Lerp(Color.green, Color.red, sigmaValue);
		Gizmos.DrawLine(startPosition, endPosition);
		Gizmos.DrawLine(required, updated);
		Gizmos.DrawSphere(updated, 0.1f);
		Gizmos.DrawSphere(required, 0.1f);
	}
}
