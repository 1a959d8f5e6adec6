/*
 * Picks flying targets around the home point without clamping. Up to 200 draws are tried until one
 * lies within heightDifference of the AI, at least half of circulationRadius away from it, at or
 * above minAltitude, and in clear sight from half a unit above the AI. If none passes, the last
 * fresh draw is returned.
 */
using UnityEngine;

public class AI_State_CirculateSpawn_Air : AI_State_CirculateSpawn {
	/// <summary>
	/// World-space height floor, compared directly with point.y.
	/// </summary>
	[SerializeField] private float minAltitude = 10;

	protected override Vector3 GetValidTargetPoint()
	{
		Vector3 point = SpawnPointPosition + UnityEngine.Random.insideUnitSphere * GetCirculationRadius();

		const int maxAttempts = 200;

		int attempts = 0;

		while (attempts < maxAttempts)
		{
			attempts++;

			float heightDif = Mathf.Abs (stateMachine.transform.position.y - point.y);
			float distance = Vector3.Distance (stateMachine.transform.position, point);

			if (heightDif <= heightDifference && distance >= circulationRadius/2 &&
			    point.y >= minAltitude)
			{
				Vector3 tDirection = point - stateMachine.transform.position;
				if (Helper.HasClearVision(stateMachine.transform.position + 0.5f * Vector3.up,
				                          point,
				                          stateMachine.movement.obstructionLayer,
				                          tDirection.magnitude * 0.9f)) {
					break;
				}
			}

			point = SpawnPointPosition + UnityEngine.Random.insideUnitSphere * GetCirculationRadius();
		}

		return point;
	}
}
