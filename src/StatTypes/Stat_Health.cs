/*
 * Health stat that can refill to Max, regenerate over time, and reports death at zero or below.
 */
using UnityEngine;

public class Stat_Health : Stat_Target
{
    [SerializeField]
    private float regenPerSecond;

    public void Heal()
    {
        Value = Max;
    }

    public void Regenerate()
    {
        int multiplier = MeetsWellBeing ? 1 : 3;
        // Scaled by Time.deltaTime so the rate is per second when called each frame, and
        // ChangeValue caps the result at Max.
        Value += regenPerSecond * multiplier * Time.deltaTime;
    }

    public bool IsDead()
    {
        return Value <= 0f;
    }

    protected override void ChangeValue(float diff, float newValue)
    {
        base.ChangeValue(diff, newValue);
    }
}
