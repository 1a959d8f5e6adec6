using UnityEngine;

public class Stat_Oxygen : Stat
{
    [SerializeField]
    private float oxygenLostPerSecond = 1f;
    [SerializeField]
    private PersonController personController;

    /// <summary>
    /// With Bad well-being the underwater drain is multiplied, by 2 by default, so 1 per second
    /// becomes 2.
    /// </summary>
    private void Update()
    {
        if (GameModeValueManager.IsPlayerInvurnerable)
        {
            if (Value != Max)
            {
                Value = Max;
            }
        }
        else
        {
            //Check if we have a person controller set (to check submersion state)
            if (personController == null)
            {
                // Without a controller the submersion state is unknown, and oxygen stays as it is.
                return;
            }

            //If we are not fully submerged underwater, or we are on a raft
            if (personController.SubmersionState != UltimateWater.SubmersionState.Full || personController.HasRaftAsParent)
            {
                // Oxygen refills unless fully submerged and off a raft. Each frame closes a
                // deltaTime share of the gap, about 1/60 at 60 fps, so it only approaches Max; the
                // snap above 99% finishes it.
                if (Value != Max)
                {
                    //Slowly reset back to max
                    Value = Mathf.Lerp(Value, Max, Time.deltaTime);

                    //Set to max once close enough
                    if (NormalValue > 0.99f)
                    {
                        Value = Max;
                    }
                }
            }
            else //We are underwater
            {
                //Multiply speed depending on WellBeing
                float multiplier = Stat_WellBeing.Factor == WellBeing.Bad ? oxygenLostPerSecond * Stat_WellBeing.oxygenLostMultiplier : oxygenLostPerSecond;

                //Decrement
                Value -= multiplier * Time.deltaTime;
            }
        }
    }

    public void SetOxygenLostPerSecond(float perSecond)
    {
        oxygenLostPerSecond = perSecond;
    }

    public float GetOxygenLostPerSecond()
    {
        return oxygenLostPerSecond;
    }
}
