/*
 * Turns a steadily growing time value supplied by the caller into a repeating on/off cycle, and
 * raises the activate or deactivate callback only when the phase changes.
 */
using System;
using UnityEngine;

public class Intervaller : MonoBehaviour
{
	public Action OnIntervalActivate;

	public Action OnIntervalDeactivate;

	[SerializeField]
	protected float activityDuration = 1f;

	[SerializeField]
	protected float downTimeDuration = 0.5f;

	private float currentTime;

	private bool currentlyActive;

	public void DoUpdate(float time)
	{
		// Wraps time into one cycle: with 1s active and 0.5s down, time 2.2 maps to 0.7 (active)
		// and 2.7 maps to 1.2 (down).
		float time2 = time % (activityDuration + downTimeDuration);
		if (IsTimeInActiveIntervall(time2))
		{
			if (!currentlyActive)
			{
				ActivateInterval();
			}
		}
		else if (currentlyActive)
		{
			DeActivateInterval();
		}
	}

	protected virtual void ActivateInterval()
	{
		currentlyActive = true;
		OnIntervalActivate?.Invoke();
	}

	protected virtual void DeActivateInterval()
	{
		currentlyActive = false;
		OnIntervalDeactivate?.Invoke();
	}

	private bool IsTimeInActiveIntervall(float time)
	{
		if (time >= activityDuration)
		{
			return false;
		}
		return true;
	}
}
