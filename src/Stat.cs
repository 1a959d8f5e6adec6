/*
 * Holds a float kept between zero and a maximum; each write through Value passes its difference to
 * the overridable ChangeValue, which subclasses extend.
 */
using UnityEngine;

public class Stat : MonoBehaviour
{
    [SerializeField]
    private float max;
    [SerializeField]
    private float value;

    [SerializeField]
    private float maxValue = 100f;
    [SerializeField]
    private float startValue = 100f;

    //Getters and Setters
    public float Max { get => max; }
    public float Value { get => value; set { float diff = value - this.value; ChangeValue(diff, value); } }
    /// <summary>
    /// Clamps the input to 0..1 before scaling by Max, so with Max 100 a setting of 1.5 gives Value
    /// 100.
    /// </summary>
    public float NormalValue { get => Value / Max; set { value = Mathf.Clamp(value, 0, 1f); Value = Max * value; } }
    public bool MeetsWellBeing { get => (NormalValue >= Stat_WellBeing.WellBeingLimit); }
    public bool IsZero { get => NormalValue <= 0f; }

    protected virtual void Awake()
    {
        // Max is set first because the Value write below clamps against it.
        SetMaxValue(maxValue);
        Value = startValue;
    }

    public void SetMaxValue(float newMax)
    {
        max = newMax;
    }

    protected virtual void ChangeValue(float diff, float newValue)
    {
        this.value = Mathf.Clamp(newValue, 0f, Max);
    }
}
