/*
 * Steers an unparented follower along a looping chain of offsets given in another transform's
 * space. Each frame, the shared water clock plus a random per-instance phase picks a point between
 * two neighbouring offsets. The object swims forward and turns toward that point, with speed and
 * turn rate read from curves by its distance to the point. It destroys itself once the followed
 * transform is gone, and it undoes world shifts.
 */
using UnityEngine;

public class AI_Sub : MonoBehaviour
{
	[SerializeField]
	private float totalArrayTime = 1f;

	[SerializeField]
	private Transform transformToFollow;

	[SerializeField]
	private Vector3[] offsetArray;

	[SerializeField]
	private AnimationCurve moveSpeed;

	[SerializeField]
	private AnimationCurve rotateSpeed;

	[SerializeField]
	private bool clampY;

	[SerializeField]
	private float clampedYPos = -1f;

	private float offsetTime;

	private Vector3 localOffset = Vector3.back;

	private Vector3 targetPosition;

	private static Network_Water water;

	private void Start()
	{
		if (water == null)
		{
			water = ComponentManager<Network_Water>.Value;
		}
		base.transform.SetParent(null);
		offsetTime = Random.Range(0f, totalArrayTime);
		WorldShiftManager.OnWorldShift += OnWorldShift;
	}

	private void Update()
	{
		if (transformToFollow == null)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		if (water == null || transformToFollow == null)
		{
			return;
		}
		float normalizedTime = (water.WaterTime + offsetTime) % totalArrayTime;
		UpdateTargetPositionToCorrectOffset(normalizedTime);
		float time = Vector3.Distance(base.transform.position, targetPosition);
		float num = moveSpeed.Evaluate(time);
		float num2 = rotateSpeed.Evaluate(time);
		base.transform.position += base.transform.forward * num * Time.deltaTime;
		base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.LookRotation(targetPosition - base.transform.position, Vector3.up), num2 * Time.deltaTime);
	}

	private void OnDestroy()
	{
		WorldShiftManager.OnWorldShift -= OnWorldShift;
	}

	private void OnWorldShift(Vector3 shift)
	{
		base.transform.position -= shift;
	}

	private void UpdateTargetPositionToCorrectOffset(float normalizedTime)
	{
		// This needs at least two offsets. With totalArrayTime 1 and five offsets, each segment
		// spans 0.25; time 0.6 gives upper index 3, lower index 2 and t = (0.6 - 0.5) / 0.25 =
		// 0.4.
		float num = totalArrayTime / ((float)offsetArray.Length - 1f);
		int num2 = Mathf.CeilToInt(normalizedTime / num);
		// A time of exactly 0 would give a lower index of -1, so it is moved into the first
		// segment.
		if (num2 == 0)
		{
			num2 = 1;
		}
		int num3 = num2 - 1;
		float num4 = (float)num2 * num - (float)num3 * num;
		float t = (normalizedTime - (float)num3 * num) / num4;
		Vector3 vector = offsetArray[num3];
		Vector3 vector2 = offsetArray[num2];
		localOffset = Vector3.Lerp(vector, vector2, t);
		targetPosition = transformToFollow.TransformPoint(localOffset);
		if (clampY && targetPosition.y > clampedYPos)
		{
			targetPosition.y = clampedYPos;
		}
	}
}
