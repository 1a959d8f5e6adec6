/*
 * Treats custom environment lighting as always valid for illumination, and otherwise defers to the
 * base hour window.
 */
using UnityEngine;

public class LightAutoIllumination : LightNightNDayToggler
{
	protected override bool IsValidForIllumination()
	{
		if (SkyManager.UsingCustomEnvironmentLight)
		{
			return true;
		}

		return base.IsValidForIllumination();
	}
}
