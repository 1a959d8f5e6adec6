/*
 * Liquid-fuel tank that stores an amount between 0 and maxCapacity and lets the local player add
 * fuel from held or carried items, or draw it into held containers. OnBlockPlaced must run first:
 * it caches the network, the local player and the display-text manager, and works out from the
 * configured item lists whether the tank takes input, output or both. Player actions build a
 * Message_Tank. The host applies the change through ModifyTank and broadcasts it, while a client
 * only sends it to the host. Every change ends in SetTankAmount, which clamps the amount, fires
 * OnTankAmountChange, which gauges subscribe to, and calls the overridable LocalTankAmountChange.
 */
using FMODUnity;
using Steamworks;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Tank : MonoBehaviour, IRaycastable, IBlockPlaced
{
    /// <summary>
    /// Raised after every amount change in SetTankAmount, including changes received over the
    /// network.
    /// </summary>
    public System.Action OnTankAmountChange;

    private float currentTankAmount;
    public int tankID;
    public float maxCapacity;
    public float NormalizedTankAmount { get { return Mathf.Clamp01(CurrentTankAmount / (float)maxCapacity); } }
    /// <summary>
    /// Rounds before comparing: with maxCapacity 100, an amount of 99.6 rounds to 100 and counts as
    /// full, while 99.4 does not.
    /// </summary>
    public bool IsFull { get { return Mathf.RoundToInt(currentTankAmount) >= maxCapacity; } }
    public float CurrentTankAmount { get { return currentTankAmount; } }

    [SerializeField]
    private MonoBehaviour_ID_Network messageReciever;

    [SerializeField]
    private InteractableButton_Tank outputButton;

    [SerializeField]
    private List<Item_Base> acceptableTypes = new List<Item_Base>();

    [SerializeField]
    private List<Item_Base> acceptableOutputTypes = new List<Item_Base>();

    public Item_Base defaultFuelToAdd;

    public FuelValue_FiltrationType tankFiltrationType;

    public TextMeshPro testText;

    [EventRef]
    public string eventRef_placeFuelManually;
    [EventRef]
    public string eventRef_takeFuelManually;

    private Dravelin_Network network;
    private Network_Player localPlayer;
    private DisplayTextManager displayText;
    public string localization_requiresFilled = "Game/RequiredItemX";

    public enum HarvestSetting
    {
        FULL,PARTIAL,NONE
    }
    public HarvestSetting harvestSetting;
    /// <summary>
    /// Threshold used only by the PARTIAL harvest setting.
    /// </summary>
    public float minimumHarvestAmount = 1f;

    /// <summary>
    /// Set at the end of OnBlockPlaced; until then raycasts are ignored because the cached managers
    /// are not yet assigned.
    /// </summary>
    private bool hasBeenPlaced = false;

    public void OnIsRayed()
    {
        if(hasBeenPlaced == false) { return; }

        if (hasBeenPlaced == false || CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || Helper.LocalPlayerIsWithinDistance(this.transform.position, Player.UseDistance) == false)
        {
            displayText.HideDisplayTexts();
            return;
        }

        // Only input-capable tanks react to the raycast; taking fuel is driven by the output
        // button subscribed in OnBlockPlaced.
        switch (tankAcceptance)
        {
            case TankAcceptance.None:
                break;
            case TankAcceptance.Input:
                HandleAddFuel();
                break;
            case TankAcceptance.Output:
                break;
            case TankAcceptance.Both:
                HandleAddFuel();
                break;
        }
    }

    /// <summary>
    /// Input needs at least one acceptable input item; output needs at least one acceptable output
    /// item and an assigned output button. Both together give Both, and neither gives None.
    /// </summary>
    void InitAcceptance(ref TankAcceptance ta)
    {
        bool inputExists = TankHasInput();
        bool outExists = TankHasOutput();

        if (inputExists && outExists)
        {
            ta = TankAcceptance.Both;
        }
        else if (inputExists)
        {
            ta = TankAcceptance.Input;
        }
        else if (outExists)
        {
            ta = TankAcceptance.Output;
        }
        else
        {
            ta = TankAcceptance.None;
        }
    }

    /// <summary>
    /// Decides which item to pour in, shows the matching prompt, and on Interact sends the fuel
    /// change. An accepted held item with uses left is used first. Otherwise defaultFuelToAdd is
    /// used if the player carries any. If neither applies, a "requires item" text is shown naming
    /// the default fuel or the empty held item.
    /// </summary>
    private void HandleAddFuel()
    {
        if (IsFull)
        {
            displayText.HideDisplayTexts();
            return;
        }
        if(localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
        }

        var handItem = localPlayer.Inventory.GetSelectedHotbarItem();
        Item_Base toPlaceItem = null;
        if (handItem == null || acceptableTypes.Contains(handItem.baseItem) == false)
        {
            if (defaultFuelToAdd != null && localPlayer.Inventory.GetItemCount(defaultFuelToAdd) > 0)
            {
                toPlaceItem = defaultFuelToAdd;
            }
            else
            {
                bool hasParameter = false;
                if (defaultFuelToAdd != null)
                {
                    LocalizationParameters.itemX = defaultFuelToAdd.settings_Inventory.DisplayName;
                    hasParameter = true;
                }
                displayText.ShowText(Helper.GetTerm(localization_requiresFilled, hasParameter), 0, true, 0);
                return;
            }
        }
        else
        {
            // The held item is an accepted type but has no uses left, so the prompt names it as
            // the item that must be filled.
            if (handItem.Uses > 0)
            {
                toPlaceItem = handItem.baseItem;
            }
            else
            {
                //tell the player this thing requires a handitem that has fuel in it.
                if (handItem != null)
                {
                    toPlaceItem = handItem.baseItem;
                }
                if (toPlaceItem != null)
                {
                    LocalizationParameters.itemX = toPlaceItem.settings_Inventory.DisplayName;
                    displayText.ShowText(Helper.GetTerm(localization_requiresFilled, true), 0, true, 0);
                }
                return;
            }
        }

        LocalizationParameters.itemX = toPlaceItem.settings_Inventory.DisplayName;
        displayText.ShowText(Helper.GetTerm("Game/PlaceItemX", true), MyInput.Keybinds["Interact"].MainKey, 0);
        if (MyInput.GetButtonDown("Interact"))
        {
            //tankFiltrationType determines wheat or beet or whatever variation of the fuel is accepted here;
            SO_FuelValue toPlaceFuel = LiquidFuelManager.GetFilteredFuelValueSoFromItem(toPlaceItem, tankFiltrationType);

            if(toPlaceFuel == null)
            {
                Debug.Log("filtered fuel value is null with " + toPlaceItem, this.gameObject);
                return;
            }

            int fuelValueToAdd = toPlaceFuel.fuelValueOfType;
            displayText.HideDisplayTexts();

            if (fuelValueToAdd == -1)
            {
                Debug.Log("Fuel value is -1 probably something wrong with" + toPlaceItem + " or its connection in liquid fuel manager");
                return;
            }

            // The item's unique index travels with the message so the receiving ModifyTank knows
            // which item to take a use from.
            Message_Tank msg = new Message_Tank(Messages.Tank, network.NetworkIDManager, messageReciever.ObjectIndex, localPlayer == null ? new CSteamID(0) : localPlayer.steamID, fuelValueToAdd, tankID, toPlaceItem.UniqueIndex);

            if (Dravelin_Network.IsHost)
            {
                ModifyTank(localPlayer, fuelValueToAdd, toPlaceItem);
                network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    /// <summary>
    /// Handler for the output button: draws fuel into the held container when that container is an
    /// accepted output type. The tank must hold at least the container's fuel value; with 3 in the
    /// tank and a value of 5, 3 - 5 is below zero and nothing happens. The held item is converted
    /// or refilled by CollectItem before the tank change is sent.
    /// </summary>
    private void HandleTakeFuel()
    {
        if (localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
        }

        var handItem = localPlayer.Inventory.GetSelectedHotbarItem();

        Item_Base toTakeItemType = null;
        if (handItem != null)
        {
            toTakeItemType = handItem.baseItem;
        }

        if (handItem == null || toTakeItemType == null || acceptableOutputTypes.Contains(toTakeItemType) == false)
        {
            return;
        }

        LocalizationParameters.itemX = handItem.settings_Inventory.DisplayName;
        displayText.ShowText(Helper.GetTerm("Game/PlaceItemX", true), MyInput.Keybinds["Interact"].MainKey, 0);
        if (MyInput.GetButtonDown("Interact"))
        {
            //tankFiltrationType determines wheat or beet or whatever variation of the fuel is accepted here;
            SO_FuelValue toPlaceFuel = LiquidFuelManager.GetFilteredFuelValueSoFromItem(toTakeItemType, tankFiltrationType);

            if (toPlaceFuel == null)
            {
                return;
            }

            // Negated so the same add-style tank message removes fuel.
            int fuelValueToRemove = -toPlaceFuel.fuelValueOfType;

            if (currentTankAmount + fuelValueToRemove >= 0)
            {
                if (CollectItem(localPlayer) == false)
                {
                    return;
                }
            }
            else
            {
                return;
            }

            displayText.HideDisplayTexts();

            if (toPlaceFuel.fuelValueOfType == -1)
            {
                return;
            }

            // No item index is passed, so receivers consume no item for a take.
            Message_Tank msg = new Message_Tank(Messages.Tank, network.NetworkIDManager, messageReciever.ObjectIndex, localPlayer == null ? new CSteamID(0) : localPlayer.steamID, fuelValueToRemove, tankID);

            if (Dravelin_Network.IsHost)
            {
                ModifyTank(localPlayer, fuelValueToRemove);
                network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            else
            {
                network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    /// <summary>
    /// Host-only full resync: sends the absolute current amount as a Tank_SetValue message, which
    /// receivers apply with SetTankAmount instead of adding it.
    /// </summary>
    public void SendTankSetValueMessage(Network_Player player)
    {
        if (Dravelin_Network.IsHost)
        {
            var msg = new Message_Tank(Messages.Tank_SetValue, network.NetworkIDManager, this.messageReciever.ObjectIndex,
                player == null ? new CSteamID(0) : player.steamID, this.CurrentTankAmount, this.tankID);

            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void OnRayEnter()
    {

    }

    public void OnRayExit()
    {
        if(displayText != null)
        {
            displayText.HideDisplayTexts();
        }
    }

    public void OnBlockPlaced()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        localPlayer = ComponentManager<Network_Player>.Value;
        displayText = ComponentManager<DisplayTextManager>.Value;

        InitAcceptance(ref tankAcceptance);

        switch (tankAcceptance)
        {
            case TankAcceptance.Output:
                outputButton.OnButtonPressed += HandleTakeFuel;
                break;
            case TankAcceptance.Both:
                outputButton.OnButtonPressed += HandleTakeFuel;
                break;
        }

        hasBeenPlaced = true;
    }

    public bool OnTankModifyMessage(Message_Tank msgTank)
    {
        // Rebuilds the change on the receiving side from the sender's Steam ID and the item index
        // carried in the message.
        Network_Player player = network.GetPlayerFromID(msgTank.SteamID);
        Item_Base removeItem = ItemManager.GetItemByIndex(msgTank.removedItemIndex);
        return ModifyTank(player, msgTank.tankIncrement, removeItem);
    }

    public void OnTankSetValueMessage(Message_Tank msgTank)
    {
        SetTankAmount(msgTank.tankIncrement);
    }

    /// <summary>
    /// Host-only entry point for changes not made by hand; it broadcasts the amount to the other
    /// peers only when ModifyTank accepted it.
    /// </summary>
    public void ModifyTankRPC(float amount, Network_Player player)
    {
        if (Dravelin_Network.IsHost == false)
        {
            return;
        }

        if (ModifyTank(player, amount))
        {
            if(messageReciever == null)
            {
                Debug.Log("reciever in tank is null, cant send message :(");
                return;
            }
            Message_Tank msgTank = new Message_Tank(Messages.Tank, network.NetworkIDManager, messageReciever.ObjectIndex, player == null ? new CSteamID(0) : player.steamID, amount, tankID);
            network.RPC(msgTank, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void SetTankAmount(float newAmount)
    {
        // Clamping keeps the amount within 0..maxCapacity however large the incoming delta or
        // absolute value is.
        currentTankAmount = Mathf.Clamp(newAmount, 0, maxCapacity);

        if(OnTankAmountChange != null)
        {
            OnTankAmountChange();
        }

        LocalTankAmountChange();
    }

    /// <summary>
    /// Turns the held item into its filled form when drawing fuel. The item must be an accepted
    /// output and a fluid consumable. A cookable item is replaced by its cooking result in the same
    /// slot with one use; any other item gains one use unless it is already at its maximum uses.
    /// Returns false when nothing changed.
    /// </summary>
    public bool CollectItem(Network_Player player)
    {
        if (player == null || player.Inventory == null)
        {
            return false;
        }

        /////
        /// 1. check if item is in acceptableOutputTypes
        /// 2. check if item is cookable
        /// 3. if both statements are true, take the items result and give it to player.
        /// /

        //CHECK IF ITEM IS IN ACCEPTABLE OUTPUT
        var handItem = player.Inventory.GetSelectedHotbarItem();

        if (IsItemAcceptableOutput(handItem.baseItem) == false)
        {
            return false;
        }

        if (handItem == null || handItem.settings_consumeable == null || handItem.settings_consumeable.FoodForm != FoodForm.Fluid)
        {
            return false;
        }

        if(handItem.settings_consumeable.FoodType == FoodType.Cookable)
        {
            Item_Base result = handItem.settings_cookable.CookingResult.item;
            Slot handSlot = player.Inventory.GetSelectedHotbarSlot();
            if (result == null)
            {
                return false;
            }
            player.Inventory.RemoveSelectedHotSlotItem(1);
            player.Inventory.AddItem(result.UniqueName, handSlot, 1);
            handSlot.SetUses(1);

            return true;
        }
        else
        {
            if (handItem.HasMaxUses == false)
            {
                player.Inventory.GetSelectedHotbarSlot().IncrementUses(1);
            }
            else
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Applies a signed fuel change and returns whether it was accepted. On the host, adding to a
    /// full tank or removing from an empty one is refused; clients apply what they receive without
    /// these checks. A positive amount is cut to the free space: with capacity 100, 95 stored and
    /// 10 added, only 5 is applied. When a player is given, the matching sound plays at that
    /// player, a local player loses one use of itemType, and the player animation runs.
    /// </summary>
    public virtual bool ModifyTank(Network_Player player, float amount, Item_Base itemType = null)
    {
        if (Dravelin_Network.IsHost)
        {
            if (IsFull && amount > 0)
            {
                return false;
            }
            else if (currentTankAmount <= 0 && amount <= 0)
            {
                return false;
            }
        }

        if (amount != 0)
        {
            float available = maxCapacity - currentTankAmount;
            if (amount > available)
            {
                amount = available;
            }

            if (player != null)
            {
                if (amount > 0)
                {
                    //Placed fuel;

                    if (eventRef_placeFuelManually != string.Empty)
                    {
                        RuntimeManager.PlayOneShotSafe(eventRef_placeFuelManually, player.transform.position);
                    }
                }
                else if (amount < 0)
                {
                    //Took fuel;
                    if (eventRef_takeFuelManually != string.Empty)
                    {
                        RuntimeManager.PlayOneShotSafe(eventRef_takeFuelManually, player.transform.position);
                    }
                }

                if (player.IsLocalPlayer)
                {
                    if(itemType != null)
                    {
                        Slot handSlot = player.Inventory.GetSelectedHotbarSlot();
                        if (handSlot.itemInstance != null && handSlot.itemInstance.baseItem != null)
                        {
                            // A use comes from the selected slot when it holds the same item;
                            // otherwise it is taken from anywhere in the inventory by unique name.
                            if (handSlot.itemInstance.baseItem.UniqueIndex == itemType.UniqueIndex)
                            {
                                //Taking from this slot;
                                handSlot.IncrementUses(-1);
                            }
                            else
                            {
                                player.Inventory.RemoveItemUses(itemType.UniqueName, 1);
                            }
                        }
                        else
                        {
                            player.Inventory.RemoveItemUses(itemType.UniqueName, 1);
                        }
                    }
                }

                //Animate config;
                HandlePlayerTankModificationAnimation(player);

            }
        }

        // Negative amounts are not limited above, but SetTankAmount clamps the result at 0.
        SetTankAmount(currentTankAmount + amount);

        return true;
    }

    private void HandlePlayerTankModificationAnimation(Network_Player player)
    {
        // Only input-only tanks trigger a player animation; Both and Output do not.
        switch (tankAcceptance)
        {
            case TankAcceptance.None:
                break;
            case TankAcceptance.Input:
                player.Animator.SetAnimation(PlayerAnimation.Trigger_Plant, true);
                break;
            case TankAcceptance.Output:
                break;
            case TankAcceptance.Both:
                break;
        }
    }
    /// <summary>
    /// Same fuel-sufficiency test as HandleTakeFuel, without acting; it uses the player cached in
    /// OnBlockPlaced, so it must not be called before placement.
    /// </summary>
    public bool HasEnoughFuelComparedToHandItem()
    {
        //CHECK IF ITEM IS IN ACCEPTABLE OUTPUT
        var handItem = localPlayer.Inventory.GetSelectedHotbarItem();

        Item_Base toTakeItemType = null;
        if (handItem != null)
        {
            toTakeItemType = handItem.baseItem;
        }

        if (handItem == null || toTakeItemType == null || acceptableOutputTypes.Contains(toTakeItemType) == false)
        {
            return false;
        }
        //tankFiltrationType determines wheat or beet or whatever variation of the fuel is accepted here;
        SO_FuelValue toPlaceFuel = LiquidFuelManager.GetFilteredFuelValueSoFromItem(toTakeItemType, tankFiltrationType);

        if (toPlaceFuel == null)
        {
            Debug.Log("filtered fuel value is null with " + toTakeItemType, this.gameObject);
            return false;
        }

        int fuelValueToRemove = -toPlaceFuel.fuelValueOfType;

        if (currentTankAmount + fuelValueToRemove >= 0)
        {
            return true;
        }

        return false;
    }

    public bool PlayerHandItemIsAcceptedOutput()
    {
        var handItem = localPlayer.Inventory.GetSelectedHotbarItem();

        Item_Base toTakeItemType = null;
        if (handItem != null)
        {
            toTakeItemType = handItem.baseItem;
        }

        // Also rejects a multi-use item that is already at its maximum uses.
        if (handItem == null || toTakeItemType == null || acceptableOutputTypes.Contains(toTakeItemType) == false
            || (handItem.BaseItemMaxUses > 1 && handItem.HasMaxUses))
        {
            return false;
        }

        return true;
    }

    public bool TankHasOutput()
    {
        if(acceptableOutputTypes.Count > 0 && outputButton != null)
        {
            return true;
        }

        return false;
    }

    public bool TankHasInput()
    {
        if(acceptableTypes.Count > 0)
        {
            return true;
        }

        return false;
    }

    public bool IsItemAcceptableOutput(Item_Base item)
    {
        if (acceptableOutputTypes.Contains(item))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// FULL uses the rounded IsFull check, PARTIAL needs at least minimumHarvestAmount stored, and
    /// NONE or any other value is never harvestable.
    /// </summary>
    public bool IsConsideredHarvestable()
    {
        switch (harvestSetting)
        {
            case HarvestSetting.FULL:
                return IsFull;
            case HarvestSetting.PARTIAL:
                return currentTankAmount >= minimumHarvestAmount;
            case HarvestSetting.NONE:
                return false;
            default:
                return false;
        }
    }

    public enum TankAcceptance
    {
        None, Input, Output, Both
    }
    private TankAcceptance tankAcceptance;

    private void TempUpdateText()
    {
        if(testText != null)
        {
            // Shows the amount as "current / max", for example "42 / 100".
            testText.text = currentTankAmount.ToString() + " / " + this.maxCapacity.ToString();
        }
    }

    /// <summary>
    /// Subclasses can add behavior here; it runs after OnTankAmountChange on every change.
    /// </summary>
    protected virtual void LocalTankAmountChange()
    {
        TempUpdateText();
    }
}
