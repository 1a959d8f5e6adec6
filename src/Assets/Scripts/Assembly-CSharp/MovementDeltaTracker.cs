/*
 * Samples the tracked transform's world and local positions at a fixed interval and keeps the last
 * few movement deltas in two rolling lists. Callers read the averaged delta, or a predicted
 * position that extends the current position along that average, and the editor gizmo draws this
 * prediction. The average measures movement per sample interval, not per second.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementDeltaTracker : MonoBehaviour
{
	public Transform trackedTransform;

	[SerializeField]
	private int savedPositionCount = 3;

	[SerializeField]
	private float trackingUpdateRate = 0.3f;

	private List<Vector3> previousDeltas = new List<Vector3>();

	private List<Vector3> previousLocalDeltas = new List<Vector3>();

	private Vector3 previousPosition;

	private Vector3 previousLocalPosition;

	private float trackingUpdateProgress;

	public bool drawGizmoEstimatedPosition;

	public float gizmoEstimatedPositionDistance = 1f;

	public void OnDrawGizmos()
	{
		if (drawGizmoEstimatedPosition)
		{
			Gizmos.color = Color.yellow;
			Vector3 approximateTrackedTransformPositionWithDeltaMovement = GetApproximateTrackedTransformPositionWithDeltaMovement(gizmoEstimatedPositionDistance, normalizeDirection: false);
			Gizmos.DrawLine(trackedTransform.position, approximateTrackedTransformPositionWithDeltaMovement);
			Gizmos.DrawSphere(approximateTrackedTransformPositionWithDeltaMovement, 0.4f);
		}
	}

	private void Awake()
	{
		// Because of this seeded entry, the first sample's world delta is the position minus
		// previousPosition, which still holds zero. The local list is not seeded, so its first
		// delta is zero.
		previousDeltas.Add(Vector3.zero);
	}

	private void LateUpdate()
	{
		trackingUpdateProgress += Time.deltaTime;
		if (trackingUpdateProgress >= trackingUpdateRate)
		{
			// Progress is reset to zero rather than reduced by the rate, so leftover frame time is
			// dropped and samples can fall slightly later than trackingUpdateRate.
			trackingUpdateProgress = 0f;
			HandleDeltaCalculations();
		}
	}

	/// <summary>
	/// When normalized, the result lies exactly approximatedDistanceMultiplier units along the
	/// average direction; otherwise the average is scaled, e.g. (0,0,0.5) times 3 gives a point 1.5
	/// units ahead. A zero average returns the current position.
	/// </summary>
	public Vector3 GetApproximateTrackedTransformPositionWithDeltaMovement(float approximatedDistanceMultiplier = 3f, bool normalizeDirection = true)
	{
		if (normalizeDirection)
		{
			return trackedTransform.position + GetAverageDeltaVector().normalized * approximatedDistanceMultiplier;
		}
		return trackedTransform.position + GetAverageDeltaVector() * approximatedDistanceMultiplier;
	}

	public Vector3 GetAverageDeltaVector()
	{
		Vector3 zero = Vector3.zero;
		if (previousDeltas.Count == 0)
		{
			return Vector3.zero;
		}
		if (previousDeltas.Count == 1)
		{
			return previousDeltas[0];
		}
		for (int num = previousDeltas.Count - 1; num >= 0; num--)
		{
			zero += previousDeltas[num];
		}
		zero /= (float)previousDeltas.Count;
		return zero;
	}

	public Vector3 GetAverageLocalDeltaVector()
	{
		Vector3 zero = Vector3.zero;
		if (previousLocalDeltas.Count == 0)
		{
			return Vector3.zero;
		}
		if (previousLocalDeltas.Count == 1)
		{
			return previousLocalDeltas[0];
		}
		for (int num = previousLocalDeltas.Count - 1; num >= 0; num--)
		{
			zero += previousLocalDeltas[num];
		}
		zero /= (float)previousLocalDeltas.Count;
		return zero;
	}

	private void HandleDeltaCalculations()
	{
		Vector3 position = trackedTransform.position;
		Vector3 localPosition = trackedTransform.localPosition;
		Vector3 vector = ((previousDeltas.Count > 0) ? (position - previousPosition) : Vector3.zero);
		Vector3 vector2 = ((previousDeltas.Count > 0) ? (localPosition - previousLocalPosition) : Vector3.zero);
		previousDeltas.Add(vector);
		// Trims the oldest entries so that at most savedPositionCount remain; with a limit of 3
		// and 4 entries, one is removed from the front.
		if (previousDeltas.Count > savedPositionCount)
		{
			int count = previousDeltas.Count - savedPositionCount;
			previousDeltas.RemoveRange(0, count);
		}
		previousLocalDeltas.Add(vector2);
		if (previousLocalDeltas.Count > savedPositionCount)
		{
			int count2 = previousLocalDeltas.Count - savedPositionCount;
			previousLocalDeltas.RemoveRange(0, count2);
		}
		previousPosition = position;
		previousLocalPosition = localPosition;
	}
}
