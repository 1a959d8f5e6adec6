/*
 * Runs a fuel-powered charger with a left and a right battery slot. After OnBlockPlaced, only the
 * host ticks chargeTimer. On each tick, every non-full battery gains chargePerFuelTick uses and
 * the tank loses one unit per battery charged. Every peer ticks updateCanChargeTimer to refresh
 * the alternator lights, animation, smoke and sound from battery state. Deserialize routes battery
 * messages to the slot whose BatteryIndex matches and tank messages to fuelTank.
 * Message_BatteryCharger_Create packs non-empty chargers for a joining peer and restores them by
 * ObjectIndex.
 */
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class BatteryCharger : MonoBehaviour_ID_Network
{
    /// <summary>
    /// Seconds between charge ticks on the host. Each charger adds a random ±0.2 s at placement, so
    /// 10 becomes somewhere between 9.8 and 10.2.
    /// </summary>
    public float chargeTriggerRate = 10f;
    /// <summary>
    /// Seconds between visual refreshes; this runs on every peer.
    /// </summary>
    public float visualBatterChargerUpdateRate = 1f;

    /// <summary>
    /// Uses added to each non-full battery per tick, costing one fuel unit per battery.
    /// </summary>
    public int chargePerFuelTick = 4;

    public Battery batteryL;
    public Battery batteryR;

    public ObjectEnabler lightAlternatorL;
    public ObjectEnabler lightAlternatorR;

    public Tank fuelTank;
    public Animator animator;
    public ParticleSystem smokeParticles;


    //FMODStudio
    [SerializeField]
    protected StudioEventEmitterSustain eventEmitter_charging;

    //Networking
    Dravelin_Network network;

    private TimerEventer chargeTimer;
    private TimerEventer updateCanChargeTimer;

    Network_Player localPlayer;

    /// <summary>
    /// Guards Update and the cleanup in OnDestroy, because the timers and network ID exist only
    /// after OnBlockPlaced.
    /// </summary>
    private bool hasBeenPlaced;

    private void OnValidate()
    {
        // Fills the animator in the editor when left unassigned.
        if (animator == null) animator = GetComponentInChildren<Animator>();
    }

    protected override void OnDestroy()
    {
        if (hasBeenPlaced)
        {
            if (chargeTimer != null)
            {
                // Callbacks are detached so a timer no longer calls into this destroyed charger.
                chargeTimer.OnTimerReached = null;
            }
            if (updateCanChargeTimer != null)
            {
                updateCanChargeTimer.OnTimerReached = null;
            }

            NetworkIDManager.RemoveNetworkID(this);
        }
    }

    public void OnBlockPlaced()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        hasBeenPlaced = true;

        localPlayer = network.GetLocalPlayer();

        // Only the host creates chargeTimer; Update's host branch depends on that.
        if (Dravelin_Network.IsHost)
        {
            chargeTimer = new TimerEventer(chargeTriggerRate + Random.Range(-.2f, .2f), 0f);
            chargeTimer.OnTimerReached += OnTriggerBatteryCharge;
        }

        updateCanChargeTimer = new TimerEventer(visualBatterChargerUpdateRate, 0f);
        updateCanChargeTimer.OnTimerReached += OnDoRequireChargeCheck;

        NetworkIDManager.AddNetworkID(this);
    }

    private void Update()
    {
        if (!hasBeenPlaced) return;

        if (Dravelin_Network.IsHost)
        {
            chargeTimer.DoUpdate(Time.deltaTime, true);
        }

        updateCanChargeTimer.DoUpdate(Time.deltaTime, true);
    }

    /// <summary>
    /// Does nothing on an empty tank. For example, with the left battery at 50% and the right one
    /// full, one battery is charged, fuelUsed is 1 and the tank drops by 1; with both non-full it
    /// drops by 2.
    /// </summary>
    private void OnTriggerBatteryCharge()
    {
        if (fuelTank.NormalizedTankAmount > 0)
        {
            int fuelUsed = 0;


            //If we can recharge them we will activate it
            if (AttemptRechargeBattery(batteryL)) fuelUsed++;
            if (AttemptRechargeBattery(batteryR)) fuelUsed++;

            if (fuelUsed > 0)
            {
                // Goes through the tank's networked modify call, so peers see the same fuel.
                fuelTank.ModifyTankRPC(-fuelUsed, null);
            }
        }
    }

    private void OnDoRequireChargeCheck()
    {
        if (fuelTank.NormalizedTankAmount > 0)
        {
            bool lightAlternatorOn = false;
            //Check if we can regenerate battery power from fuel
            if (DoRequireChargeCheckToggleLights(batteryL, lightAlternatorL)) lightAlternatorOn = true;
            if (DoRequireChargeCheckToggleLights(batteryR, lightAlternatorR)) lightAlternatorOn = true;

            //Toggle Animations depending on fuel
            animator.SetBool("IsOn", lightAlternatorOn);

            // Smoke and charging sound run while either slot's light is on index 2.
            if (lightAlternatorOn)
            {
                smokeParticles.PlaySafe();
                eventEmitter_charging.Play();

            }
            else
            {
                smokeParticles.StopSafe();
                eventEmitter_charging.Stop();
            }
        }
        else
        {
            //Disable the Alternator Light
            lightAlternatorL.ActivateIndex(0, true);
            lightAlternatorR.ActivateIndex(0, true);

            //Toggle Animations depending on fuel
            animator.SetBool("IsOn", false);

            smokeParticles.StopSafe();
            eventEmitter_charging.Stop();
        }

    }

    /// <summary>
    /// Returns true only for a present battery whose NormalizedBatteryLeft is not exactly 1. The
    /// added uses reach every peer through Battery.AddBatteryUsesNetworked.
    /// </summary>
    private bool AttemptRechargeBattery(Battery battery)
    {
        bool consumedFuel = false;

        if (battery != null && !battery.BatterySlotIsEmpty) //Check if we have a battery here
        {
            if (battery.NormalizedBatteryLeft != 1)
            {
                RechargeBattery(battery);
                consumedFuel = true;
            }
        }

        return consumedFuel;
    }

    //Returns if light is on or off
    private bool DoRequireChargeCheckToggleLights(Battery battery, ObjectEnabler alternator)
    {
        ItemInstance instance = null;

        if (battery != null) //Check if we have a battery here
        {
            instance = battery.GetIsBatteryValid();
        }

        if(instance != null)
        {
            if(instance.HasMaxUses)
            {
                alternator.ActivateIndex(1, true);
                return false;
            }
            else
            {
                alternator.ActivateIndex(2, true);
                return true;
            }
        }
        else
        {
            alternator.ActivateIndex(0, true);
            return false;
        }
    }

    private void RechargeBattery(Battery battery)
    {
        if (battery != null)
        {
            battery.AddBatteryUsesNetworked(chargePerFuelTick);
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_Block_BatteryCharger(RGDType.Block_BatteryCharger, GetComponent<Block>(), this);
    }

    /// <summary>
    /// Battery messages go to the left slot when batteryIndex equals its BatteryIndex, and to the
    /// right slot otherwise. Tank modify returns the tank's result, while set-value and anything
    /// unhandled fall through to the base class.
    /// </summary>
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages type = msg.Type;
        switch (type)
        {
            case Messages.Battery_Insert:
            case Messages.Battery_Take:
            case Messages.Battery_Update:
                Message_Battery msgBattery = msg as Message_Battery;

                if (msg != null)
                {
                    if(msgBattery.batteryIndex == batteryL.BatteryIndex)
                    {
                        return batteryL.OnBatteryMessage(msg);
                    }
                    else
                    {
                        return batteryR.OnBatteryMessage(msg);
                    }

                }

                break;

            case Messages.Tank:
                return fuelTank.OnTankModifyMessage(msg as Message_Tank);

            case Messages.Tank_SetValue:
                fuelTank.OnTankSetValueMessage(msg as Message_Tank);
                break;
        }

        return base.Deserialize(msg, remoteID);
    }
}

[System.Serializable]
public class Message_BatteryCharger_Create : Message_NetworkBehaviour
{
    /// <summary>
    /// Left null when the constructor receives null.
    /// </summary>
    public RGD_BatteryCharger[] rgdBatteryChargers;

    public Message_BatteryCharger_Create(Messages type, MonoBehaviour_Network behaviour, BatteryCharger[] batteryChargers) : base(type, behaviour)
    {
        if (batteryChargers != null)
        {
            List<RGD_BatteryCharger> chargers = new List<RGD_BatteryCharger>();

            for (int i = 0; i < batteryChargers.Length; i++)
            {
                BatteryCharger charger = batteryChargers[i];

                if (charger != null)
                {
                    // A charger is included only if a slot holds a battery or its tank is not
                    // empty; null entries are skipped.
                    if(!charger.batteryL.BatterySlotIsEmpty || !charger.batteryR.BatterySlotIsEmpty || charger.fuelTank.CurrentTankAmount != 0)
                    {
                        chargers.Add(new RGD_BatteryCharger(batteryChargers[i]));
                    }
                }
            }

            rgdBatteryChargers = chargers.ToArray();
        }
    }

    /// <summary>
    /// Returns early on null or empty arrays. Each saved entry restores the first charger with the
    /// same ObjectIndex, and entries with no match are ignored.
    /// </summary>
    public void RestoreBatteryChargers(BatteryCharger[] batteryChargers)
    {
        //Check for validness
        if (batteryChargers == null) return;
        if (!batteryChargers.ContainsItems()) return;

        if (rgdBatteryChargers == null) return;
        if (!rgdBatteryChargers.ContainsItems()) return;

        for (int i = 0; i < rgdBatteryChargers.Length; i++)
        {
            RGD_BatteryCharger rgd = rgdBatteryChargers[i];

            for (int j = 0; j < batteryChargers.Length; j++)
            {
                BatteryCharger charger = batteryChargers[j];

                if (rgd.objectIndex == charger.ObjectIndex)
                {
                    rgd.RestoreBatteryCharger(charger);
                    break;
                }
            }
        }
    }
}
