/*
 * Tilts the object about its local z axis by how far its world yaw moved since the last frame,
 * easing toward that lean each LateUpdate. A yaw step of maxLeanDelta degrees or more gives the
 * full maxLeanAngle.
 */
using UnityEngine;

public class AI_Movement_Lean : MonoBehaviour
{
	[SerializeField]
	private float maxLeanAngle = 45f;

	[SerializeField]
	private float maxLeanDelta = 1f;

	[SerializeField]
	private float leanLerpSpeed = 1f;

	[SerializeField]
	private float rotDelta;

	[SerializeField]
	private float targetLeanAngle;

	private float previousRot;

	private void LateUpdate()
	{
		rotDelta = base.transform.eulerAngles.y - previousRot;
		float num = Mathf.Abs(rotDelta);
		// Yaw steps under a quarter degree count as no turn, so the object eases back upright.
		if (num < 0.25f)
		{
			rotDelta = (num = 0f);
		}
		float t = Mathf.Clamp01(num / maxLeanDelta);
		targetLeanAngle = Mathf.Clamp(maxLeanAngle * t, 0f, maxLeanAngle);
		// A positive yaw step gives a negative lean.
		if (rotDelta > 0f)
		{
			targetLeanAngle *= -1f;
		}
		Vector3 localEulerAngles = base.transform.localEulerAngles;
		localEulerAngles.z = Mathf.LerpAngle(localEulerAngles.z, targetLeanAngle, Time.deltaTime * leanLerpSpeed);
		base.transform.localEulerAngles = localEulerAngles;
		previousRot = base.transform.eulerAngles.y;
	}
}
