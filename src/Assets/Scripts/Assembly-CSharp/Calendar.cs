/*
 * A placed calendar that shows the world's day counter at start and updates it on every day change
 * once placed.
 */
using TMPro;
using UnityEngine;

public class Calendar : MonoBehaviour
{
	[SerializeField]
	private TextMeshPro textMesh;

	private bool placed;

	private void Start()
	{
		if (textMesh.text != null)
		{
			textMesh.text = WorldManager.DayCounter.ToString();
		}
	}

	public void OnBlockPlaced()
	{
		placed = true;
		WorldManager.DayCounterChange += OnDayChange;
	}

	private void OnDestroy()
	{
		// Unsubscribes only when OnBlockPlaced subscribed, matching the earlier add.
		if (placed)
		{
			WorldManager.DayCounterChange -= OnDayChange;
		}
	}

	public void OnDayChange(int dayCount)
	{
		if (textMesh != null)
		{
			textMesh.text = dayCount.ToString();
		}
	}
}
