using System;
using UnityEngine;

[Serializable]
public class YieldManipulator
{
    [Tooltip("Yield multiplier by how full the stat is (0 to 1)")]
    public AnimationCurve yieldCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
    public float baseYield = 1f;
    [Range(0f, 1f)]
    public float cravePercent;
    public float finalYield;

    public float GetValue(float normalizedStatValue)
    {
        return yieldCurve.Evaluate(normalizedStatValue);
    }
}
