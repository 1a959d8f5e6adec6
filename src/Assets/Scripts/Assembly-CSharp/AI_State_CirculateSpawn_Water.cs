/*
 * Water variant of circulation. A player counts as in range if the water-target helper accepts
 * them and they are within playerDistance; no path or vision check applies. Target heights are
 * clamped to minYPoint..maxYPoint and retried up to 100 times for clear sight.
 */
using UnityEngine;

public class AI_State_CirculateSpawn_Water : AI_State_CirculateSpawn
{
	[SerializeField] protected float minYPoint = -1;
	[SerializeField] protected float maxYPoint = -1;

	protected override bool PlayerIsWithinRange()
	{
		if (users != null)
		{
			foreach (Network_Player user in users.Values)
			{
				if (Helper.IsValidWaterTarget(user) && Vector3.Distance(stateMachine.transform.position, user.transform.position) <= playerDistance)
				{
					return true;
				}
			}
		}
		return false;
	}

	protected override Vector3 GetValidTargetPoint()
	{
		Vector3 point = SpawnPointPosition + UnityEngine.Random.insideUnitSphere * GetCirculationRadius();
		// With both bounds at their default of -1, every target sits at y -1.
		point.y = Mathf.Clamp(point.y, minYPoint, maxYPoint);

		const int attempts = 100;

		// The loop ends at the first point in clear view over 90% of its distance; otherwise the
		// last redraw is returned unchecked.
		for (int i = 0; i < attempts; i++) 
		{
			Vector3 tDirection = point - stateMachine.transform.position;
			if (Helper.HasClearVision(stateMachine.transform.position,
				                      point,
				                      stateMachine.movement.obstructionLayer,
				                      tDirection.magnitude * 0.9f)) {
				break;
			}

			point = SpawnPointPosition + UnityEngine.Random.insideUnitSphere * GetCirculationRadius();
			point.y = Mathf.Clamp(point.y, minYPoint, maxYPoint);
		}

		return point;
	}
}
