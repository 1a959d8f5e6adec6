/*
 * Defines a serializable min/max range with random picks, linear lookup from a normalized value,
 * and inclusive or exclusive membership tests, implemented for floats and for ints.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Interval<T>
{
	public T minValue;

	public T maxValue;

	public abstract T GetRandomValue();

	public abstract T GetValueFromNormalized(float normalizedValue);

	public abstract bool IsInsideOfIntervalInclusive(T value);

	public abstract bool IsInsideOfIntervalExclusive(T value);
}
[Serializable]
public class Interval_Float : Interval<float>
{
	public float Median => (maxValue + minValue) / 2f;

	/// <summary>
	/// Parameters are taken max first, then min.
	/// </summary>
	public Interval_Float(float maxValue, float minValue)
	{
		this.maxValue = maxValue;
		this.minValue = minValue;
	}

	public override float GetRandomValue()
	{
		return UnityEngine.Random.Range(minValue, maxValue);
	}

	/// <summary>
	/// Maps 0 to minValue and 1 to maxValue linearly; values outside 0..1 are not clamped, so 1.5
	/// on [2,6] gives 2 + 4 * 1.5 = 8.
	/// </summary>
	public override float GetValueFromNormalized(float normalizedValue)
	{
		float num = maxValue - minValue;
		return minValue + num * normalizedValue;
	}

	public override bool IsInsideOfIntervalInclusive(float value)
	{
		if (value >= minValue && value <= maxValue)
		{
			return true;
		}
		return false;
	}

	public override bool IsInsideOfIntervalExclusive(float value)
	{
		if (value > minValue && value < maxValue)
		{
			return true;
		}
		return false;
	}
}
[Serializable]
public class Interval_Int : Interval<int>
{
	public override int GetRandomValue()
	{
		// Unity's integer Random.Range excludes its upper bound, so adding 1 makes maxValue
		// reachable: for [1,3] the result is 1, 2 or 3.
		return UnityEngine.Random.Range(minValue, maxValue + 1);
	}

	public override int GetValueFromNormalized(float normalizedValue)
	{
		int num = maxValue - minValue;
		// The scaled span is rounded to a whole number, e.g. 0.33 on [0,10] gives 3.3, which
		// rounds to 3.
		return minValue + Mathf.RoundToInt((float)num * normalizedValue);
	}

	public override bool IsInsideOfIntervalInclusive(int value)
	{
		if (value >= minValue && value <= maxValue)
		{
			return true;
		}
		return false;
	}

	public override bool IsInsideOfIntervalExclusive(int value)
	{
		if (value > minValue && value < maxValue)
		{
			return true;
		}
		return false;
	}
}
