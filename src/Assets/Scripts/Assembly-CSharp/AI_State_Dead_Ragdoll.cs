/*
 * Turns a dead AI into a ragdoll. On entry it stops animation and movement, hands the water float
 * to the ragdoll, and enables the ragdoll with or without a push from recent movement. It can also
 * add a new top rigidbody joined to the old main body, and it removes the agent and the character
 * controller. Each update then keeps the float active in water and inactive when grounded on the
 * raft.
 */
using UnityEngine;

public class AI_State_Dead_Ragdoll : AI_State_Dead
{
	/// <summary>
	/// Multiplier for the death push; zero or less enables the ragdoll with no force.
	/// </summary>
	[SerializeField] private float force;
	[SerializeField] private bool createRigidBodyAtTop = true;
	protected RagdollManager ragdollManager;
	private AnimatorController animController;

	protected override void Awake()
	{
		base.Awake();

		animController = GetComponentInParent<AnimatorController>();
		ragdollManager = GetComponentInParent<RagdollManager>();
		if (ragdollManager == null)
		{
			Debug.Log("Can't find any RagdollManager.cs on " + transform.name);
		}
	}

	public override void EnterState()
	{
		base.EnterState ();
		if (animController != null)
		{
			animController.SetAnimatorState (false);
		}

		stateMachine.movement.SetMovementType (MovementType.None);
		stateMachine.movement.useGravity = false;

		if (stateMachine.movement.waterFloat != null) {
			stateMachine.movement.waterFloat.surfaceOffset = -0.25f;
			stateMachine.movement.waterFloat.DeActivate ();
			ragdollManager.AttachWaterFloat (stateMachine.movement.waterFloat);
		}

		if (force <= 0) {
			ragdollManager.SetRagdollState (true);
		} else {
			Vector3 Velocity = stateMachine.movement.GetMovementDelta (true);
			// The movement delta is capped at length 3 before scaling, so with force 2 the push is
			// at most 6.
			Velocity = Vector3.ClampMagnitude (Velocity, 3);

			OnApplyRagdollForce (Velocity * force);
		}

		if (ragdollManager != null)
		{
			if (createRigidBodyAtTop)
			{
				Rigidbody curVehicleRigid = ragdollManager.mainRigidbody;
				// A new rigidbody of mass 10 on the ragdoll's own object becomes the main body,
				// and the old main body's joint now connects to it.
				Rigidbody topRigid = ragdollManager.gameObject.AddComponent<Rigidbody>();
				topRigid.mass = 10f;
				curVehicleRigid.GetComponent<CharacterJoint>().connectedBody = topRigid;

				// The old main body is made non-kinematic so that physics moves it under the new
				// top body.
				ragdollManager.mainRigidbody.isKinematic = false;
				ragdollManager.mainRigidbody = topRigid;
			}

			if (stateMachine.movement.waterFloat != null) {
				stateMachine.movement.waterFloat.SetBody(ragdollManager.GetMainBody());
			}

			if (stateMachine.movement.agent != null) {
				Destroy(stateMachine.movement.agent);
			}

			if (stateMachine.movement.characterController != null) {
				Destroy(stateMachine.movement.characterController);
			}

			// On clients the main body stays kinematic; only the host simulates it.
			if (!Dravelin_Network.IsHost) {
				ragdollManager.mainRigidbody.isKinematic = true;
			}
		}
	}

	public override void UpdateState()
	{
		base.UpdateState();

		HandleRagdollFloating ();
	}

	protected virtual void OnApplyRagdollForce(Vector3 force)
	{
		ragdollManager.SetRagdollState(true, force);
	}

	private void HandleRagdollFloating()
	{
		if (stateMachine.movement.waterFloat != null && !stateMachine.movement.waterFloat.setToSurface) {

			// Checked each frame, so a client's main body is set back to kinematic whenever it is
			// found dynamic.
			if (!Dravelin_Network.IsHost && ragdollManager != null && !ragdollManager.mainRigidbody.isKinematic) {
				ragdollManager.mainRigidbody.isKinematic = true;
			}

			// Grounded on the raft means no floating; anywhere else the float is switched back on.
			if (stateMachine.movement.groundHit.transform != null && stateMachine.transform.ParentedToRaft()) {
				stateMachine.movement.waterFloat.DeActivate ();
			} else {
				if (!stateMachine.movement.waterFloat.IsActive()) {
					stateMachine.movement.waterFloat.Activate ();
				}
			}
		}
    }
}
