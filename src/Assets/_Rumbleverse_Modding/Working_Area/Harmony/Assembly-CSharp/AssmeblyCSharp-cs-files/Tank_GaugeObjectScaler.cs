/*
 * Keeps an ObjectScaler in step with a Tank's fill level by passing the tank's normalized amount
 * to the scaler on each change event.
 */
using UnityEngine;

public class Tank_GaugeObjectScaler : MonoBehaviour
{
	[SerializeField]
	private Tank tank;

	[SerializeField]
	private ObjectScaler objectScaler;

	private void OnEnable()
	{
		// OnDisable uses the same check, so each subscription made here is removed there.
		if (tank != null && objectScaler != null)
		{
			tank.OnTankAmountChange += OnTankAmountChanged;
		}
	}

	private void OnDisable()
	{
		if (tank != null && objectScaler != null)
		{
			tank.OnTankAmountChange -= OnTankAmountChanged;
		}
	}

	private void OnTankAmountChanged()
	{
		objectScaler.SetNormalizedValue(tank.NormalizedTankAmount, false);
	}
}
