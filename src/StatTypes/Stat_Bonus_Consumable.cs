using UnityEngine;

public class Stat_Bonus_Consumable : Stat_Bonus
{
    [HideInInspector]
    public Stat_Consumable normalConsumable;
    [HideInInspector]
    public Stat_Consumable bonusConsumable;

    private void Awake()
    {
        // Normal and Bonus must be Stat_Consumable instances; the as casts leave these fields null
        // otherwise.
        normalConsumable = Normal as Stat_Consumable;
        bonusConsumable = Bonus as Stat_Consumable;
    }

    private void Update()
    {
        // Only one of the pair is handled per frame. The bonus drains first, and the normal stat
        // runs while it is eating or once the bonus is empty and idle.
        if(normalConsumable.Consuming || (bonusConsumable.Value <= 0f && !bonusConsumable.Consuming))
        {
            normalConsumable.HandleValue();
        }
        else
        {
            bonusConsumable.HandleValue();
        }
    }

    /// <summary>
    /// Food with a bonus yield applies its normal yield without the craving curve. Both yields zero
    /// changes nothing.
    /// </summary>
    public void Consume(float yield, float bonusYield, bool isRaw)
    {
        //Consume bonus
        if (bonusYield != 0f)
        {
            if (yield != 0f)
            {
                normalConsumable.Consume(yield);
            }

            bonusConsumable.Consume(bonusYield);
        }
        else if(yield != 0f) //Eating from a normal source
        {
            normalConsumable.ConsumeWithManipulatorCurve(yield, isRaw);
        }
    }

    public void RemoveValue(float amount)
    {
        if(Bonus.Value > 0f)
        {
            //Remove value from bonus stat, if exceeding bonus stat value, remove remaining remove value from normal stat
            float excessValue = Bonus.Value  - amount;

            if(excessValue < 0f)
            {
                //Remove full bonus value plus the remaining excess value
                Bonus.Value -= amount + excessValue;

                //Remove the excess value from the normal stat
                Normal.Value += excessValue;
            }
            else
            {
                Bonus.Value -= amount;
            }
        }
        else
        {
            Normal.Value -= amount;
        }
    }
}
