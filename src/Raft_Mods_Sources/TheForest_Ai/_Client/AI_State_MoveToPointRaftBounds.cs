/*
 * Steers the agent on the host toward a point given relative to the raft bounds and switches to
 * nextState once within reachPointDistance. The point is recomputed every update, so it follows
 * the raft as it moves.
 */
using UnityEngine;

public class AI_State_MoveToPointRaftBounds : AI_State
{
	[SerializeField]
	private MovementType movementType;

	[SerializeField]
	private AI_State nextState;

	[SerializeField]
	private float reachPointDistance = 1f;

	[SerializeField]
	[Range(-1f, 1f)]
	private float xOffset;

	[SerializeField]
	[Range(-1f, 1f)]
	private float zOffset;

	[SerializeField]
	private float yOffset;

	[SerializeField]
	private float targetMovementSpeed = 5f;

	/// <summary>
	/// Shared by every instance and looked up lazily until it is found; until then, updates do
	/// nothing and targetPoint stays at its last value.
	/// </summary>
	private static RaftBounds bounds;

	private Vector3 targetPoint = Vector3.zero;

	public override void UpdateState()
	{
		base.UpdateState();
		if (Dravelin_Network.IsHost)
		{
			MoveTowardsPoint();
			// The distance check is strict; for example, with the default of 1, the agent must get
			// closer than 1 unit.
			if (nextState != null && Vector3.Distance(stateMachine.transform.position, targetPoint) < reachPointDistance)
			{
				stateMachine.ChangeState(nextState);
			}
		}
	}

	private void OnDrawGizmosSelected()
	{
		if (Application.isPlaying && active)
		{
			Gizmos.DrawLine(base.transform.position, targetPoint);
			Gizmos.DrawSphere(targetPoint, 0.2f);
		}
	}

	public override void EnterState()
	{
		base.EnterState();
		stateMachine.movement.SetMovementType(movementType);
	}

	public override void ExitState()
	{
		base.ExitState();
		stateMachine.movement.SetMovementType(MovementType.None);
	}

	private void MoveTowardsPoint()
	{
		if (bounds == null)
		{
			bounds = ComponentManager<RaftBounds>.Value;
		}

		if (bounds == null)
		{
			return;
		}

		// The offsets scale the half extents, so -1 to 1 spans the raft; with HalfWidth 4,
		// HalfLength 6, xOffset 1 and zOffset -0.5, the point is the centre plus 4 along the right
		// direction, minus 3 along the forward direction, plus yOffset upward.
		targetPoint = bounds.Center + (bounds.RightDir * bounds.HalfWidth * xOffset) + (bounds.ForwardDir * bounds.HalfLength * zOffset) + (Vector3.up * yOffset);
		stateMachine.movement.ChangeMovementSpeedTowards(targetMovementSpeed, 5f);
		// Only Translate_Simple actually moves the agent; other types only adjust the speed.
		switch (movementType)
		{
			case MovementType.Translate_Simple:
				{
					stateMachine.movement.MoveLook_Translate(stateMachine.transform, targetPoint, stateMachine.movement.MovementSpeed, stateMachine.movement.RotationSpeed);
					break;
				}
		}
	}
}
