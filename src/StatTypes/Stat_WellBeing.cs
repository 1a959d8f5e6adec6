using UnityEngine;

public class Stat_WellBeing : Stat
{
    /// <summary>
    /// Factor is static and shared. Only the local player's instance writes it; remote instances
    /// disable themselves.
    /// </summary>
    public static WellBeing Factor = WellBeing.Normal;

    //Multipliers
    public static float groundSpeedMultiplier = 0.6f;
    public static float swimSpeedMultiplier = 0.7f;
    public static float oxygenLostMultiplier = 2f;

    public static float WellBeingLimit = 0.15f;

    [SerializeField]
    private Stat_Consumable stat_hunger;
    [SerializeField]
    private Stat_Consumable stat_thirst;

    private Network_Player playerNetwork;

    void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    // Update is called once per frame
    void Update()
    {
        //Always have good wellbeing
        if (GameModeValueManager.IsPlayerInvurnerable)
        {
            Factor = WellBeing.Good;
            return;
        }

        //Make sure this is only local
        if(playerNetwork == null)
        {
            playerNetwork = GetComponentInParent<Network_Player>();
        }

        //Return if not properly initialized
        if(playerNetwork == null || !playerNetwork.IsLocalPlayer)
        {
            // Nothing here re-enables the component, so a Network_Player missing at this point
            // stops its updates.
            enabled = false;
            return;
        }

        //Find baseline based on either hungher or thirst, which ever is lowest
        if(stat_hunger == null || stat_thirst == null)
        {
            return;
        }

        // The lower of hunger and thirst decides. Hunger 0.4 and thirst 0.8 give 0.4, which is
        // Normal; below 0.15 is Bad, and 0.5 and up is Good.
        float livingPercentage = stat_thirst.NormalValue < stat_hunger.NormalValue ? stat_thirst.NormalValue : stat_hunger.NormalValue;

        if(livingPercentage < WellBeingLimit)
        {
            Factor = WellBeing.Bad;
        }
        else if(livingPercentage < 0.5f)
        {
            Factor = WellBeing.Normal;
        }
        else
        {
            Factor = WellBeing.Good;
        }
    }
}
