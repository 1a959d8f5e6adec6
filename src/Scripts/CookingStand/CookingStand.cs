/*
 * A placeable block that owns its child cooking slots and a fuel store and runs the cooking. Each
 * frame it lights the fire when a slot holds uncooked food and fuel is available, puts the fire
 * out when nothing is left to cook, and on the host advances the busy slots. Player input arrives
 * through OnIsRayed: a finished slot offers pickup, a held cookable item offers placement, and
 * otherwise held fuel offers refuelling. The host applies an action at once and broadcasts it,
 * while a client only sends a request to the host. CookingStandManager receives these messages and
 * calls back into InsertItem, IncrementFuel and CollectItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class CookingStand : Block, IRaycastable
{
    [SerializeField]
    private StudioEventEmitter soundEmitter;
    public Fuel fuel;
    public GameObject particleController;

    /// <summary>
    /// Filled from child objects in Awake; an array position is the slot index carried in network
    /// messages, so the order must match on every peer.
    /// </summary>
    [HideInInspector]
    public CookingSlot[] cookingSlots;

    protected Network_Player playerNetwork;
    protected DisplayTextManager displayTextManager;
    /// <summary>
    /// Fetched lazily from the player network the first time it is needed.
    /// </summary>
    protected CookingStandManager cookingstandManager;

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();
        if (particleController != null)
        {
            particleController.SetActive(false);
        }

        // Collected once, so slots added later in the hierarchy are not included.
        this.cookingSlots = this.GetComponentsInChildren<CookingSlot>();
    }


    protected override void Start()
    {
        base.Start();
        this.playerNetwork = ComponentManager<Network_Player>.Value;
    }

    #endregion

    #region virtual Block

    public override void OnFinishedPlacement()
    {
        base.OnFinishedPlacement();

        // Registers the stand in the static list, where the manager finds it by ObjectIndex and
        // where ForwardTime iterates.
        CookingStandManager.allCookingStands.Add(this);

        this.displayTextManager = ComponentManager<DisplayTextManager>.Value;


        // Only the host listens for fuel use and slot completion; clients learn about both from
        // the messages these handlers send.
        if (Dravelin_Network.IsHost)
        {
            this.fuel.OnFuelRemovedEvent += OnFuelRemoved;

            foreach (CookingSlot slot in this.cookingSlots)
            {
                slot.OnChangeEvent += OnCookingSlotChanged;
            }
        }
    }

    #endregion

    #region virtual: MonoBehaviour_IO
    protected virtual void Update()
    {

        // The player network may not exist yet at Start, so it is fetched here and the frame is
        // skipped until it is.
        if (this.playerNetwork == null)
        {
            playerNetwork = ComponentManager<Network_Player>.Value;
            return;
        }

        if (playerNetwork.Network == null)
        {
            playerNetwork.Network = ComponentManager<Dravelin_Network>.Value;
        }

        // Fuel burns down only on the host; clients receive each removal as a -1 fuel message from
        // OnFuelRemoved.
        if (Dravelin_Network.IsHost)
        {
            fuel.UpdateFuel();
        }        

        //if there is an item in one of the slots and the fireplace was not yet ignited AND we have fuel in the pyre
        if (RawItemIsOnSlot() && !fuel.IsBurning() && fuel.GetFuelCount() != 0)
        {
            //ignite the fireplace
            fuel.StartBurning();
            if (this.soundEmitter != null)
            {
                this.soundEmitter.Play();
            }

            if (particleController != null)
            {
                particleController.SetActive(true);
            }
        }

        //if fireplace is burning
        if (fuel.IsBurning())
        {
            //and theres no item on the slots
            if (!RawItemIsOnSlot())
            {
                //smother the fire
                fuel.StopBurning();
                if (soundEmitter != null)
                {
                    soundEmitter.Stop();
                }

                if (particleController != null)
                {
                    particleController.SetActive(false);
                }
            }
            else
            {
                //there are items on the slots, continue cooking it
                if (Dravelin_Network.IsHost)
                {
                    foreach (var slot in cookingSlots)
                    {
                        if (slot.IsBusy && !slot.IsComplete)
                        {
                            slot.UpdateSlot();                            
                        }
                    }
                }
            }
            //if fireplace wasnt burning, and we have particle controller AND it is currently active
        }
        else if (particleController != null && particleController.activeInHierarchy)
        {
            //we are not burning anymore
            fuel.StopBurning();
            particleController.SetActive(false);
            if (soundEmitter != null)
            {
                soundEmitter.Stop();
            }
        }
    }

    #endregion  

    /// <summary>
    /// Element 0 becomes the main slot. Only the peer of the player who acted removes one use from
    /// their held stack, so the item is consumed once.
    /// </summary>
    public void InsertItem(Item_Base itemToInsert, CookingSlot[] emptySlots, Boolean localPlayer)
    {
        emptySlots[0].StartCooking(itemToInsert, emptySlots); //first slot is the mainslot

        if (localPlayer)
        {
            this.playerNetwork.Inventory.GetSelectedHotbarSlot().IncrementUses(-1, true);
        }
    }


    /// <summary>
    /// Refuses a positive amount when fuel is full, but always applies a negative amount such as
    /// the host's -1. Fuel items are taken only from the acting local player for positive amounts;
    /// for example, +1 at max fuel returns false and takes nothing.
    /// </summary>
    public Boolean IncrementFuel(int incrementAmount, Boolean localPlayer)
    {
        if(this.fuel.HasMaxFuel() && incrementAmount > 0)
        {
            return false;
        }

        this.fuel.AddFuel(incrementAmount);

        if (localPlayer && incrementAmount > 0)
        {
            this.playerNetwork.Inventory.RemoveItem(this.fuel.fuelItem.name, incrementAmount);
        }

        return true;
    }


    /// <summary>
    /// Gives the CookingResult only to the local player, then resets through the main slot so that
    /// collecting from any slot of a multi-slot item frees all of them.
    /// </summary>
    public virtual Boolean CollectItem(CookingSlot slot, Boolean localPlayer)
    {
        Item_Base slotItem = slot.CurrentItem;

        if(slotItem == null)
        {
            Debug.LogWarning("Tried to collect from slot with null item", this.gameObject);
            return false;
        }
        Cost collectedItem = slotItem.settings_cookable.CookingResult;
        if(collectedItem.item == null)
        {
            Debug.LogWarning("When trying to collect complete item, the cookingresult was null", this.gameObject);
            return false;
        }

        //host only adds the item, client is not supposed to add the item to the inventory
        if (localPlayer)
        {
            this.playerNetwork.Inventory.AddItem(collectedItem.item.UniqueName, collectedItem.amount);
        }

        if(slot.connectedSlot != null)
        {
            slot.connectedSlot.ResetSlot();
        }
        else
        {
            slot.ResetSlot();
        }
        

        return true;
    }


    /// <summary>
    /// Checks all the cookingslots to see if there are empty slots available for the given itemtype
    /// Returns an array of emptyslots if found, or null if not
    /// </summary>
    public CookingSlot[] GetCookingSlotsForItem(Item_Base itemToInsert)
    {
        if (itemToInsert == null)
        {
            return null;
        }
        
        List<CookingSlot> emptySlots = new List<CookingSlot>();

        for (int i = 0; i < this.cookingSlots.Length; i++)
        {
            var cookingSlot = this.cookingSlots[i];
            //slot is not busy and is a cookable slot, and it is cooking the same as the item to insert
            if (!cookingSlot.IsBusy && cookingSlot.CanCookItem(itemToInsert))
            {
                emptySlots.Add(cookingSlot);                               

                if (emptySlots.Count >= itemToInsert.settings_cookable.CookingSlotsRequired)
                {
                    return emptySlots.ToArray();
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Returns -1 for a slot that does not belong to this stand; the receiver treats that index as
    /// out of range.
    /// </summary>
    public int GetIndexOfCookingSlot(CookingSlot slot)
    {
        for (int i = 0; i < this.cookingSlots.Length; i++)
        {
            if(slot == this.cookingSlots[i])
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Shows a prompt naming the cooked result. On Interact the host broadcasts and collects at
    /// once, while a client only asks the host and waits for its broadcast.
    /// </summary>
    protected virtual void CheckForCollecting(CookingSlot slot)
    {
        LocalizationParameters.itemX = slot.CurrentItem.settings_cookable.CookingResult.item.settings_Inventory.DisplayName;
        this.displayTextManager.ShowText(
            Helper.GetTerm("Game/PickUpX"),
            MyInput.Keybinds["Interact"].MainKey);
        if (MyInput.GetButtonDown("Interact"))
        {
            if (Dravelin_Network.IsHost)
            {
                //client does request
                //host send rpc to clients & does the action immediatly
                this.playerNetwork.Network.RPC(
                    new Message_CookingStand_Collect(Messages.CookingStandManager_CollectItem,
                        this.cookingstandManager, this, slot),
                    Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                
                this.cookingstandManager.CollectItem(this,slot);
            }
            else
            {
                this.playerNetwork.Network.SendP2P(
                    this.playerNetwork.Network.HostID,
                    new Message_CookingStand_Collect(
                        Messages.CookingStandManager_CollectItem,
                        this.cookingstandManager, this, slot),
                    EP2PSend.k_EP2PSendReliable,
                    NetworkChannel.Channel_Game);
            }
        }
    }

    /// <summary>
    /// Check if this slot belongs to this cookingstand
    /// </summary>
    private Boolean CookingSlotIsOurs(CookingSlot slot)
    {
        foreach (CookingSlot cookingSlot in this.cookingSlots)
        {
            if(cookingSlot == slot)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Called when the fuel is removed, used to notify clients that the fuel has been removed
    /// too
    /// </summary>
    private void OnFuelRemoved()
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        if(this.cookingstandManager == null)
        {
            this.cookingstandManager = this.playerNetwork.CookingStandManager;
        }

        this.playerNetwork.Network.RPC(
            new Message_CookingStand_IncrementFuel(Messages.CookingStandManager_IncrementFuel, 
                                                    this.cookingstandManager,
                                                    this,
                                                    -1),
                                                    Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
    }

    /// <summary>
    /// Notifies clients that a slot item has completed cooking
    /// </summary>
    private void OnCookingSlotChanged(CookingSlot slot)
    {
        if(slot == null)
        {
            return;
        }

        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        if(this.playerNetwork == null)
        {
            this.playerNetwork = ComponentManager<Network_Player>.Value;
        }

        if (slot.IsComplete && this.playerNetwork != null && this.playerNetwork.Network != null)
        {
            if (this.cookingstandManager == null)
            {
                this.cookingstandManager = this.playerNetwork.CookingStandManager;
            }

            this.playerNetwork.Network.RPC(
                new Message_CookingStand_SlotComplete(Messages.CookingStandManager_SlotComplete,
                                                        this.cookingstandManager,
                                                        this,
                                                        this.GetIndexOfCookingSlot(slot)),
                                                        Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }    
    }
  
    /// <summary>
    /// Returns the first slot that is not busy, or null when every slot is occupied.
    /// </summary>
    private CookingSlot GetEmptyCookingSlot()
    {
        foreach (CookingSlot slot in this.cookingSlots)
        {
            if(!slot.IsBusy)
            {
                return slot;
            }
        }

        return null;
    }

    /// <summary>
    /// True while any slot holds food that is not yet cooked; this is what keeps the fire lit.
    /// </summary>
    private Boolean RawItemIsOnSlot()
    {
        foreach (CookingSlot slot in cookingSlots)
        {
            if (slot.IsBusy && !slot.IsComplete)
            {
                return true;
            }            
        }

        return false;
    }

    #region MonoBehaviour_IO  

    public override RGD Serialize_Save()
    {
        return new RGD_CookingStand(RGDType.Block_CookingStand, this);
    }

    #endregion

    #region IRaycastable
    
    /// <summary>
    /// Checks run in priority order: an open menu or too much distance hides the prompts, then
    /// pickup of a finished slot, then placing the held item, then adding fuel, and finally a hint
    /// when the held item needs more slots.
    /// </summary>
    public void OnIsRayed()
    {

        if (CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(this.transform.position, Player.UseDistance))
        {
            this.displayTextManager.HideDisplayTexts();
            return;
        }

        if (this.playerNetwork == null)
        {
            this.playerNetwork = ComponentManager<Network_Player>.Value;
            return;
        }

        if (this.cookingstandManager == null)
        {
            this.cookingstandManager = this.playerNetwork.CookingStandManager;
        }

        if (Helper.HitAtCursor(out RaycastHit hit, Player.UseDistance, LayerMasks.MASK_Item))
        {
           
            CookingSlot hitSlot = hit.transform.GetComponent<CookingSlot>();
            //the slot is our slot
            if (CookingSlotIsOurs(hitSlot) && hitSlot != null && hitSlot.IsBusy && hitSlot.IsComplete)
            {
                CheckForCollecting(hitSlot);
                return;
            }
        }   

        ItemInstance selectedItem = this.playerNetwork.Inventory.GetSelectedHotbarItem();
        // Null means nothing is held or there is not enough room for the held item on this stand.
        CookingSlot[] emptySlots = selectedItem != null ? GetCookingSlotsForItem(selectedItem.baseItem) : null;
       
        //player is holding a cookable item && there is atleast one cookingslot available
        if (emptySlots != null 
            &&
            !PlayerItemManager.IsBusy)
        {
            this.displayTextManager.ShowText(
                Helper.GetTerm("Game/PlaceItem"),
                MyInput.Keybinds["Interact"].MainKey);

            if (MyInput.GetButtonDown("Interact"))
            {
                Message_CookingStand_Insert msg = new Message_CookingStand_Insert(Messages.CookingStandManager_InsertItem,
                            this.cookingstandManager, selectedItem.baseItem, this, emptySlots);

                this.displayTextManager.HideDisplayTexts();

                if (Dravelin_Network.IsHost)
                {
                    this.playerNetwork.Network.RPC(msg,
                        Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    this.cookingstandManager.InsertItem(selectedItem.baseItem, emptySlots, this);
                }
                else
                {
                    // The client drops its slot indexes, so the host picks the slots from its own
                    // state through GetCookingSlotsForItem.
                    msg.emptySlotIndexes = null;//no need to send this to host.
                    this.playerNetwork.Network.SendP2P(
                        this.playerNetwork.Network.HostID,
                        msg,
                        EP2PSend.k_EP2PSendReliable,
                        NetworkChannel.Channel_Game);
                }
            }
        }//player is not holding a cookable item, but has fuels
        else if (this.playerNetwork.Inventory.GetItemCount(this.fuel.fuelItem) > 0 //player has wood in its inventory
            &&
            !this.fuel.HasMaxFuel())
        {
            LocalizationParameters.itemX = this.fuel.fuelItem.settings_Inventory.DisplayName;
            this.displayTextManager.ShowText(
                Helper.GetTerm("Game/PlaceItemX"),
                MyInput.Keybinds["Interact"].MainKey);

            if (MyInput.GetButtonDown("Interact"))
            {
                this.displayTextManager.HideDisplayTexts();

                Message_CookingStand_IncrementFuel msg = new Message_CookingStand_IncrementFuel(Messages.CookingStandManager_IncrementFuel,
                            cookingstandManager, this, 1);

                if (Dravelin_Network.IsHost)
                {
                    this.playerNetwork.Network.RPC(msg,
                            Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    this.cookingstandManager.IncrementFuel(this, 1);

                }
                else
                {
                    this.playerNetwork.Network.SendP2P(
                        this.playerNetwork.Network.HostID,
                        msg,
                        EP2PSend.k_EP2PSendReliable,
                        NetworkChannel.Channel_Game);
                }

            }
        }
        else
        {
            // A multi-slot item that did not fit gets a hint that it is too big; any other case
            // clears the prompt.
            if (selectedItem != null && selectedItem.baseItem != null && selectedItem.baseItem.settings_cookable.CookingSlotsRequired > 1)
            {
                this.displayTextManager.ShowText(Helper.GetTerm("Game/CookingToBig", false), 0, true);
            }
            else
            {
                this.displayTextManager.HideDisplayTexts();
            }
        }
    }

    public void OnRayEnter()
    {
    }

    /// <summary>
    /// Clears any pickup, place or fuel prompt left from the last ray.
    /// </summary>
    public void OnRayExit()
    {
        displayTextManager.HideDisplayTexts();
    }

    #endregion
}
