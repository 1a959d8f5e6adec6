using UnityEngine;

/// <summary>
/// A stat whose goal is statTarget. Eating raises the target and Value follows it over consumeTime
/// seconds, while idle draining pulls both down together.
/// </summary>
public class Stat_Consumable : Stat_Target
{
    /// <summary>
    /// Stat_Bonus_Consumable calls HandleValue itself; with autoHandle also on, the value is
    /// handled twice in one frame.
    /// </summary>
    [Header("Consumable settings")]
    public bool autoHandle = true;

    [SerializeField]
    private float lostPerSecondDefault = 0.11f;
    [SerializeField]
    private float consumeTime = 20f;

    [SerializeField]
    private YieldManipulator rawManipulator;
    [SerializeField]
    private YieldManipulator cookedManipulator;

    private float timer;
    private float startConsumeValue;
    private bool consuming;

    public bool Consuming { get => consuming; }
    /// <summary>
    /// The thirst rate multiplier scales every consumable. With Max 100 and multiplier 1, 0.11 per
    /// second empties a full stat in about 909 seconds.
    /// </summary>
    public float LostPerSecond { get => lostPerSecondDefault * GameModeValueManager.GetCurrentGameModeValue().nourishmentVariables.thirstDecrementRateMultiplier; }

    private void Update()
    {
        if (GameModeValueManager.IsPlayerInvurnerable)
        {
            if(Value != Max)
            {
                Value = Max;
            }
        }
        else if (autoHandle)
        {
            HandleValue();
        }
    }

    private void OnValidate()
    {
        // OnValidate runs only in the editor, where finalYield is filled in from baseYield and the
        // curve at cravePercent.
        rawManipulator.finalYield = rawManipulator.baseYield * rawManipulator.GetValue(rawManipulator.cravePercent);
        cookedManipulator.finalYield = cookedManipulator.baseYield * cookedManipulator.GetValue(cookedManipulator.cravePercent);
    }

    public void HandleValue()
    {
        //If we are consuming something, lerp towards desired point
        if (consuming)
        {
            // timer goes from 0 to 1 over consumeTime seconds, 20 by default. Lerp clamps it, so
            // Value lands on the target then.
            timer += Time.deltaTime / consumeTime; ;
            Value = Mathf.Lerp(startConsumeValue, statTarget.Value, timer);

            //Check if we reached the normal statTarget yet
            if(Value == statTarget.Value)
            {
                consuming = false;
            }
        }
        else
        {
            //Basic decrement
            float lost = LostPerSecond;

            //Gradually lose over time based on existing value
            Value -= Time.deltaTime * lost;

            //Reset back to normal stat
            statTarget.Value = Value;
        }
    }

    protected override void ChangeValue(float diff, float newValue)
    {
        base.ChangeValue(diff, newValue);

        // Any drop also lowers the target and the lerp start, so losses during eating shift the
        // whole lerp down instead of being won back by it.
        if (diff < 0f)
        {
            statTarget.Value += diff;

            if (consuming)
            {
                startConsumeValue += diff;
            }
        }
    }

    public void Consume(float yield)
    {
        // Zero or negative yields apply at once and sync the target; only a positive yield starts
        // a lerp.
        if(yield > 0f)
        {
            consuming = true;
            startConsumeValue = Value;
            timer = 0f;

            statTarget.Value += yield;
        }
        else //Take yield away
        {
            Value += yield;

            statTarget.Value = Value;
        }
    }

    //Our yield is based on a curve maintained by the yield manipulators
    //Called when eating something from a normal source
    public void ConsumeWithManipulatorCurve(float yield, bool isRaw)
    {
        if(yield < 0f)
        {
            Value += yield;

            statTarget.Value = Value;
        }
        else
        {
            consuming = true;
            // The curve is sampled at the target's normalized value before this yield is added.
            startConsumeValue = Value;
            timer = 0f;

            //Check if percentage is Raw or Cooked
            var cravingManipulationPercent = isRaw ? rawManipulator.GetValue(statTarget.NormalValue) : cookedManipulator.GetValue(statTarget.NormalValue);

            float yieldFactor = yield;

            //Get final consumable yield
            statTarget.Value += yieldFactor * cravingManipulationPercent;
        }
    }
}
