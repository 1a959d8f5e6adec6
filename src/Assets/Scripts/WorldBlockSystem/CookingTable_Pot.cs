/*
 * Adds a fuel gate to the cooking table: a cook counts as in progress, and its timer runs, only
 * while the fuel burns and some fuel is left. Update ticks the fuel before the base update, so
 * IsCooking sees the current fuel state. Starting a cook lights the fuel and finishing puts it
 * out. HandleAnimations relights the fuel when it is added mid-cook, or shows a stall when it runs
 * out. Fuel messages go to the FuelNetwork child; all others go to the base table.
 */
using FMODUnity;
using Steamworks;
using UnityEngine;

/// <summary>
/// CookingTable_Pot implements a Fuel system to start the cooking process
/// </summary>
public class CookingTable_Pot : CookingTable
{
    /// <summary>
    /// Found among the children on placement; Fuel can be used only after OnBlockPlaced has set
    /// this.
    /// </summary>
    private FuelNetwork fuelInsertion;
    // Components
    public Fuel Fuel
    {
        get
        {
            return fuelInsertion.Fuel;
        }
    }

    protected override void Update()
    {
        if (!this.hasBeenPlaced)
        {
            return;
        }

        this.Fuel.UpdateFuel();

        base.Update();

        this.HandleAnimations();
    }

    protected override void OnBlockPlaced()
    {
        base.OnBlockPlaced();

        this.fuelInsertion = base.GetComponentInChildren<FuelNetwork>();
        this.Fuel.StopBurning();
    }

    /// <summary>
    /// For example, a set recipe with 0 portions but no fuel left returns false. The host's timer
    /// then pauses and the boil sound stops until fuel is added.
    /// </summary>
    protected override bool IsCooking()
    {
        // Can only cook if is burning and there is fuel left
        return base.IsCooking() && this.Fuel.IsBurning() && this.Fuel.GetFuelCount() > 0;
    }
    protected override bool StartCooking(SO_CookingTable_Recipe recipe)
    {
        bool cookingStarted = base.StartCooking(recipe);
        if (cookingStarted)
        {
            this.Fuel.StartBurning();
        }

        return cookingStarted;
    }
    protected override void FinishCooking()
    {
        base.FinishCooking();

        this.Fuel.StopBurning();
    }
    /// <summary>
    /// Also requires unlit fuel with a count above zero, so a new cook can't start while a burn is
    /// still running.
    /// </summary>
    public override bool CanStartCooking()
    {
        return base.CanStartCooking() && !this.Fuel.IsBurning() && this.Fuel.GetFuelCount() > 0;
    }

    private void HandleAnimations()
    {
        // Mid-cook with the fire out, it relights if fuel remains and otherwise flags the animator
        // as stalling; once the fuel burns again, the stall flag is cleared.
        if (!this.Fuel.IsBurning() && this.Fuel.GetFuelCount() > 0 && this.CurrentRecipe != null && this.Portions == 0)
        {
            this.Fuel.StartBurning();
            base.anim.SetBool("Cooking", true);
        }
        else if (!this.Fuel.IsBurning() && this.CurrentRecipe != null && this.Portions == 0)
        {
            base.anim.SetBool("Stalling", true);
        }
        else if (this.Fuel.IsBurning())
        {
            base.anim.SetBool("Stalling", false);
        }
    }

    public override RGD Serialize_Save()
    {
        if (this.hasBeenPlaced)
        {
            return new RGD_Block_CookingPot(GetComponent<Block>(), new RGD_CookingTable_Pot(this));
        }
        return base.Serialize_Save();
    }
    /// <summary>
    /// Restores the base state first so that CurrentRecipe and Portions are known, then restores
    /// the fuel. A set recipe with zero portions means the cook was interrupted, so burning
    /// resumes.
    /// </summary>
    public override void RestoreCookingPot(RGD_CookingPot rgdCookingPot)
    {
        if (rgdCookingPot == null)
        {
            return;
        }

        base.RestoreCookingPot(rgdCookingPot);

        RGD_CookingTable_Pot cookingTableRGD = rgdCookingPot as RGD_CookingTable_Pot;
        if (cookingTableRGD != null)
        {
            // Restore fuel
            if (cookingTableRGD.rgdFuel != null)
            {
                cookingTableRGD.rgdFuel.RestoreFuel(this.Fuel);
            }

            // If a recipe is serialized, but not started - We can assume this is an unfinished cooking process
            // so we start the fuel burning again
            if (this.CurrentRecipe != null && this.Portions == 0)
            {
                this.Fuel.StartBurning();
            }
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        if (msg.Type == Messages.Fuel_Increment)
        {
            return fuelInsertion.OnFuelMessage(msg as Message_Fuel);
        }
        return base.Deserialize(msg, remoteID);
    }
}
