using UnityEngine;

public class RagdollManager : MonoBehaviour
{
	public Rigidbody mainRigidbody;

	[SerializeField]
	private Animator animator;

	private Rigidbody[] bodies;

	private Collider[] colliders;

	private void Awake()
	{
		bodies = mainRigidbody.GetComponentsInChildren<Rigidbody>(true);
		colliders = mainRigidbody.GetComponentsInChildren<Collider>(true);
		SetRagdollState(false);
	}

	public Rigidbody GetMainBody()
	{
		return mainRigidbody;
	}

	public void SetRagdollState(bool state, Vector3 force = default(Vector3))
	{
		if (animator != null)
		{
			animator.enabled = !state;
		}
		foreach (Rigidbody body in bodies)
		{
			body.isKinematic = !state;
		}
		foreach (Collider collider in colliders)
		{
			collider.enabled = state;
		}
		if (state && force != Vector3.zero)
		{
			mainRigidbody.AddForce(force, ForceMode.Impulse);
		}
	}

	public void AttachWaterFloat(WaterFloatDravelin_Rigidbody waterFloat)
	{
		mainRigidbody.transform.SetParent(waterFloat.transform, true);
	}
}
