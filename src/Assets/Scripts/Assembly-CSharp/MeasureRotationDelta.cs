/*
 * Each LateUpdate compares the tracked transform's Euler angles with the average of the last few
 * recorded angles, giving a per-axis rotation delta. Axes whose delta is below a threshold are
 * zeroed. A signed 0..1 normalized delta is then found by dividing by maxRotationDelta. The
 * current angles are recorded afterwards and the history is trimmed to savedRotationCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeasureRotationDelta : MonoBehaviour
{
	[SerializeField]
	private float maxRotationDelta = 1f;

	[SerializeField]
	private float minimumRotationDelta = 0.25f;

	[SerializeField]
	private Vector3 normalizedRotationDelta;

	private List<Vector3> previousRotations = new List<Vector3>();

	[SerializeField]
	private Vector3 rotationDelta;

	[SerializeField]
	private int savedRotationCount = 3;

	[SerializeField]
	private bool invertX;

	[SerializeField]
	private bool invertY;

	[SerializeField]
	private bool invertZ;

	[SerializeField]
	private Transform trackedTransform;

	public Vector3 NormalizedRotationDelta
	{
		get
		{
			return normalizedRotationDelta;
		}
		private set
		{
			normalizedRotationDelta = value;
		}
	}

	public Vector3 RotationDelta => rotationDelta;

	/// <summary>
	/// With no history the current angles are returned, so the very first frame's delta is zero.
	/// </summary>
	private Vector3 GetAverageRotationVector()
	{
		Vector3 zero = Vector3.zero;
		if (previousRotations.Count == 0)
		{
			return trackedTransform.eulerAngles;
		}
		if (previousRotations.Count == 1)
		{
			return previousRotations[0];
		}
		for (int num = previousRotations.Count - 1; num >= 0; num--)
		{
			zero += previousRotations[num];
		}
		zero /= (float)previousRotations.Count;
		return zero;
	}

	public void SetTrackedTransform(Transform p_trans)
	{
		trackedTransform = p_trans;
	}

	/// <summary>
	/// Defaults to this object's own transform when no tracked transform is assigned in the editor.
	/// </summary>
	private void OnValidate()
	{
		if (trackedTransform == null)
		{
			trackedTransform = base.transform;
		}
	}

	private void LateUpdate()
	{
		rotationDelta = trackedTransform.eulerAngles - GetAverageRotationVector();
		if (invertX)
		{
			rotationDelta.x *= -1f;
		}
		if (invertY)
		{
			rotationDelta.y *= -1f;
		}
		if (invertZ)
		{
			rotationDelta.z *= -1f;
		}
		float num = Mathf.Abs(rotationDelta.x);
		float num2 = Mathf.Abs(rotationDelta.y);
		float num3 = Mathf.Abs(rotationDelta.z);
		if (num < minimumRotationDelta)
		{
			rotationDelta.x = (num = 0f);
		}
		if (num2 < minimumRotationDelta)
		{
			rotationDelta.y = (num2 = 0f);
		}
		if (num3 < minimumRotationDelta)
		{
			rotationDelta.z = (num3 = 0f);
		}
		// Example with maxRotationDelta 1: a Y delta of -0.6 gives 0.6, which the sign steps below
		// turn into -0.6; a delta of 3 clamps to 1.
		NormalizedRotationDelta = new Vector3(Mathf.Clamp01(num / maxRotationDelta), Mathf.Clamp01(num2 / maxRotationDelta), Mathf.Clamp01(num3 / maxRotationDelta));
		if (rotationDelta.x < 0f)
		{
			normalizedRotationDelta.x *= -1f;
		}
		if (rotationDelta.y < 0f)
		{
			normalizedRotationDelta.y *= -1f;
		}
		if (rotationDelta.z < 0f)
		{
			normalizedRotationDelta.z *= -1f;
		}
		// Angles are recorded after the delta is computed, so the average used next frame includes
		// this frame.
		previousRotations.Add(trackedTransform.eulerAngles);
		// Removes entries from the front until at most savedRotationCount remain, dropping the
		// oldest first.
		for (int num4 = previousRotations.Count - 1; num4 >= 0; num4--)
		{
			if (previousRotations.Count > savedRotationCount)
			{
				previousRotations.RemoveAt(0);
			}
		}
	}
}
