/*
 * An analog clock hand that each frame sets its local z rotation from the sky controller's hour,
 * at 30 degrees per hour on a 12-hour face.
 */
using UnityEngine;
using UnityEngine.AzureSky;

public class Clock : MonoBehaviour
{
	[SerializeField]
	private Transform pointer;

	private static AzureSkyController skyController;

	private void Start()
	{
		if (skyController == null)
		{
			skyController = ComponentManager<AzureSkyController>.Value;
		}
	}

	private void Update()
	{
		Vector3 localEulerAngles = pointer.localEulerAngles;
		localEulerAngles.z = GetTimeRotation();
		pointer.localEulerAngles = localEulerAngles;
	}

	private float GetTimeRotation()
	{
		if (skyController == null)
		{
			return 0f;
		}
		float num = skyController.timeOfDay.hour;
		// For example, hour 15 becomes 3, giving 90 degrees; with no sky controller the hand stays
		// at 0.
		if (num > 12f)
		{
			num -= 12f;
		}
		return num * 30f;
	}
}
