/*
 * Manages one battery slot on a networked block. The slot's charge is the Uses of an ItemInstance.
 * While On with charge left, the host removes one use every drainTime seconds and broadcasts
 * Battery_Update. Insert, take, update and on/off messages arrive through OnBatteryMessage, called
 * by the owning network behaviour. OnIsRayed shows the place or pick-up prompt: the host applies
 * the action and broadcasts it, while a client sends it to the host. OnStateChange reports each
 * real change of On to listeners.
 */
using Steamworks;
using System;
using FMODUnity;
using UnityEngine;


[RequireComponent(typeof(RaycastInteractable))]
public class Battery : MonoBehaviour, IRaycastable
{

    /// <summary>
    /// Invoked only when On actually changes, including the automatic switch-off at zero uses and
    /// on Take.
    /// </summary>
    public Action OnStateChange;
    [SerializeField]
    private int batteryIndex;
    [SerializeField]
    private MonoBehaviour_ID_Network networkBehaviourID;

    [SerializeField]
    private Item_Base batteryItem;
    [SerializeField]
    private GameObject batteryObj;

    //FMODStudio
    [EventRef]
    public string eventRef_placeBatteryManually;

    private const int usesLostPerSecond = 1;
    /// <summary>
    /// Seconds of being On per use lost; 100 uses last about 1000 seconds.
    /// </summary>
    const float drainTime = 10f;

    private Network_Player localPlayer;
    private ItemInstance batteryInstance;
    private CanvasHelper canvas;
    private bool showingText;
    private bool on;
    /// <summary>
    /// Host-only accumulator toward drainTime.
    /// </summary>
    private float timer;

    public MonoBehaviour_ID_Network NetworkMessageReciever
    {
        get
        {
            return networkBehaviourID;
        }
    }

    public float NormalizedBatteryLeft
    {
        get
        {
            // Reads 0 when the slot is empty, otherwise the instance's NormalizedUses.
            return BatterySlotIsEmpty ? 0 : batteryInstance.NormalizedUses;
        }
    }


    public bool BatterySlotIsEmpty
    {
        get
        {
            // A slot also counts as empty when an instance exists but is no longer valid.
            return batteryInstance == null || !batteryInstance.Valid;
        }
    }

    public bool CanGiveElectricity
    {
        get
        {
            return !BatterySlotIsEmpty && batteryInstance.Uses > 0;
        }
    }

    public int BatteryUses
    {
        get
        {
            return BatterySlotIsEmpty ? 0 : batteryInstance.Uses;
        }
    }

    public bool On
    {
        get { return on; }
        // The event fires only on a real change; setting the same value is a no-op.
        set
        {
            if(on != value)
            {
                on = value;

                if (OnStateChange != null)
                    OnStateChange.Invoke();
            }
        }
    }

    public int MyProperty { get; set; }

    public int BatteryIndex
    {
        get { return batteryIndex; }
    }

    void Awake()
    {
        // The battery model stays hidden until Insert.
        batteryObj.SetActive(false);
    }

    void Start()
    {
        canvas = ComponentManager<CanvasHelper>.Value;
        localPlayer = ComponentManager<Network_Player>.Value;

    }

    void Update()
    {
        // Waits for the local player, skipping this frame while it is missing.
        if (localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
            return;
        }
        if (Dravelin_Network.IsHost)
        {
            if (On && CanGiveElectricity)
            {
                timer += Time.deltaTime;
                // For example, after 10.016 seconds one use is removed and the timer restarts at
                // 0.
                if(timer >= drainTime)
                {
                    timer = 0;
                    // This calls the int overload below, not Unity's per-frame Update.
                    Update(batteryInstance.Uses - 1);
                    localPlayer.Network.RPC(new Message_Battery(Messages.Battery_Update, localPlayer.Network.NetworkIDManager, localPlayer.steamID, networkBehaviourID.ObjectIndex, batteryInstance.Uses, batteryIndex), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
    }

    /// <summary>
    /// Insert and Take resolve the player by SteamID and return false for an unknown player; Update
    /// always returns true.
    /// </summary>
    public bool OnBatteryMessage(Message_NetworkBehaviour msg)
    {
        if (localPlayer == null) localPlayer = ComponentManager<Network_Player>.Value;

        Messages type = msg.Type;
        switch (type)
        {
            case Messages.Battery_Insert:
                Message_Battery msgInsert = msg as Message_Battery;
                Network_Player playerFromID = localPlayer.Network.GetPlayerFromID(msgInsert.SteamID);
                if (playerFromID != null) return Insert(playerFromID, msgInsert.batteryUsesLeft);
                break;

            case Messages.Battery_Take:
                Message_Battery msgTake = msg as Message_Battery;
                Network_Player playerFromTakeGenerator = localPlayer.Network.GetPlayerFromID(msgTake.SteamID);
                if (playerFromTakeGenerator != null) return Take(playerFromTakeGenerator, msgTake.batteryUsesLeft);
                break;

            case Messages.Battery_Update:
                Message_Battery msgUpdate = msg as Message_Battery;
                Update(msgUpdate.batteryUsesLeft);
                return true;

            case Messages.Battery_OnOff:
                // On/off is ignored for an empty slot. The host accepts "on" only with charge left
                // and always accepts "off", returning true only when accepted. A client applies
                // the value as given and returns false.
                if (!BatterySlotIsEmpty)
                {
                    Message_Battery_OnOff msgOnOff = msg as Message_Battery_OnOff;
                    if (Dravelin_Network.IsHost)
                    {
                        //Check if this can be on or off, cant give electricity, set on to false
                        if(msgOnOff.on == true && CanGiveElectricity)
                        {
                            On = true;
                            return true;
                        }

                        if (msgOnOff.on == false)
                        {
                            On = false;
                            return true;
                        }
                    }
                    else
                    {
                        On = msgOnOff.on;
                    }

                }
                break;
        }

        return false;
    }


    /// <summary>
    /// Host only, and only while the battery has charge; the new count is broadcast to the other
    /// peers.
    /// </summary>
    public bool RemoveBatteryUsesNetworked(int usesToRemove)
    {
        if (Dravelin_Network.IsHost)
        {
            if (CanGiveElectricity)
            {
                Update(batteryInstance.Uses - usesToRemove);
                localPlayer.Network.RPC(new Message_Battery(Messages.Battery_Update, localPlayer.Network.NetworkIDManager, localPlayer.steamID, networkBehaviourID.ObjectIndex, batteryInstance.Uses, batteryIndex), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Host only, and needs a battery in the slot; the charger uses this to add charge on its tick.
    /// </summary>
    public bool AddBatteryUsesNetworked(int usesToAdd)
    {
        if (Dravelin_Network.IsHost)
        {
            if (!BatterySlotIsEmpty)
            {
                Update(batteryInstance.Uses + usesToAdd);
                localPlayer.Network.RPC(new Message_Battery(Messages.Battery_Update, localPlayer.Network.NetworkIDManager, localPlayer.steamID, networkBehaviourID.ObjectIndex, batteryInstance.Uses, batteryIndex), Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                return true;
            }
        }

        return false;
    }

    public void Update(int batteryUses)
    {
        if (!BatterySlotIsEmpty)
        {
            batteryInstance.Uses = batteryUses;

            //If the battery ran out of power then turn it off and invoke it
            if (batteryUses == 0)
            {
                On = false;
            }
        }
    }

    /// <summary>
    /// Succeeds only on an empty slot. Only the local player loses one item from the selected
    /// hotbar slot, and every peer builds a fresh instance with the sent uses.
    /// </summary>
    public bool Insert(Network_Player player, int batteryUses)
    {
        if (BatterySlotIsEmpty)
        {
            RuntimeManager.PlayOneShotSafe(eventRef_placeBatteryManually, transform.position);

            if (player != null && player.IsLocalPlayer)
            {
                //Remove from player inventory
                localPlayer.Inventory.RemoveSelectedHotSlotItem(1);
            }

            batteryInstance = new ItemInstance(batteryItem, 1, batteryUses, "");

            batteryObj.SetActive(true);

            return true;
        }

        return false;
    }

    public ItemInstance GetIsBatteryValid()
    {
        // Uses Unity's overloaded equality, so a destroyed component returns null instead of
        // throwing.
        if (this != null)
        {
            ItemInstance batteryInstance = GetBatteryInstance();
            if (batteryInstance != null)
            {
                return batteryInstance;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the local taker gets an inventory item carrying the sent uses. Every peer turns the
    /// slot off, clears it and hides the model.
    /// </summary>
    public bool Take(Network_Player player, int batteryUsesLeft)
    {
        if (!BatterySlotIsEmpty)
        {
            //Add to player inventory
            if (player.IsLocalPlayer)
            {
                localPlayer.Inventory.AddItem(new ItemInstance(batteryItem, 1, batteryUsesLeft, ""), true);
            }
            On = false;
            batteryInstance = null;
            batteryObj.SetActive(false);
            return true;
        }

        return false;
    }

    public ItemInstance GetBatteryInstance()
    {
        return batteryInstance;
    }

    public void OnIsRayed()
    {
        // Looks up the canvas and player lazily, doing nothing this frame until both exist.
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
            return;
        }
        if (localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
            return;
        }

        // Hides any prompt it showed while a menu is open or the player is out of reach.
        if (CanvasHelper.ActiveMenu != MenuType.None)
        {
            if (showingText)
            {
                canvas.displayTextManager.HideDisplayTexts();
                showingText = false;
            }
            return;
        }

        if (!Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance))
        {
            if (showingText)
            {
                canvas.displayTextManager.HideDisplayTexts();
                showingText = false;
            }
            return;
        }

        //You can place a battery here and this slot is empty
        if (BatterySlotIsEmpty)
        {
            Slot itemSlot = localPlayer.Inventory.GetSelectedHotbarSlot();
            if (itemSlot != null && itemSlot.HasValidItemInstance())
            {
                // The place prompt appears only when the selected hotbar item has the same
                // UniqueIndex as batteryItem.
                if (itemSlot.itemInstance.UniqueIndex == batteryItem.UniqueIndex)
                {
                    LocalizationParameters.itemX = batteryItem.settings_Inventory.DisplayName;
                    canvas.displayTextManager.ShowText(Helper.GetTerm("Game/PlaceItemX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
                    showingText = true;
                    if (MyInput.GetButtonDown("Interact"))
                    {
                        canvas.displayTextManager.HideDisplayTexts();
                        showingText = false;

                        // Carries the held item's uses, so every peer creates the battery with the
                        // same charge.
                        Message_Battery msg = new Message_Battery(Messages.Battery_Insert, localPlayer.Network.NetworkIDManager, localPlayer.steamID, networkBehaviourID.ObjectIndex, itemSlot.itemInstance.Uses, batteryIndex);
                        if (Dravelin_Network.IsHost)
                        {
                            Insert(localPlayer, itemSlot.itemInstance.Uses);
                            localPlayer.Network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                        }
                        else
                        {
                            localPlayer.SendP2P(msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                        }
                    }
                }
            }
        }
        else
        {
            LocalizationParameters.itemX = batteryItem.settings_Inventory.DisplayName;
            canvas.displayTextManager.ShowText(Helper.GetTerm("Game/PickUpX", true), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
            showingText = true;
            if (MyInput.GetButtonDown("Interact"))
            {
                canvas.displayTextManager.HideDisplayTexts();
                showingText = false;

                // Carries the current uses, so the item the taker gets back keeps its charge.
                Message_Battery msg = new Message_Battery(Messages.Battery_Take, localPlayer.Network.NetworkIDManager, localPlayer.steamID, networkBehaviourID.ObjectIndex, batteryInstance.Uses, batteryIndex);
                if (Dravelin_Network.IsHost)
                {
                    Take(localPlayer, batteryInstance.Uses);
                    localPlayer.Network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
                else
                {
                    localPlayer.SendP2P(msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }

            }
        }

    }

    public void OnRayEnter() { /*Called when ray starts colliding it*/ }
    /// <summary>
    /// Hides the prompt as soon as the ray leaves.
    /// </summary>
    void IRaycastable.OnRayExit() { /*Called when ray exits collider*/ canvas.displayTextManager.HideDisplayTexts(); showingText = false; }
}



[System.Serializable]
public class Message_Battery : Message_NetworkBehaviour_ID_SteamID
{
    public int batteryUsesLeft;
    public int batteryIndex;

    /// <summary>
    /// Both slots and single-slot owners fit this message; batteryIndex defaults to 0.
    /// </summary>
    public Message_Battery(Messages type, MonoBehaviour_Network behaviour, CSteamID steamID, uint networkID_ObjectIndex, int batteryUsesLeft, int batteryIndex = 0) : base(type, behaviour, networkID_ObjectIndex, steamID)
    {
        this.batteryUsesLeft = batteryUsesLeft;
        this.batteryIndex = batteryIndex;
    }
}

[System.Serializable]
public class Message_Battery_OnOff : Message_Battery
{
    public bool on;

    /// <summary>
    /// Always sends batteryIndex 0 to the base constructor; only the on/off flag is added.
    /// </summary>
    public Message_Battery_OnOff(Messages type, MonoBehaviour_Network behaviour, CSteamID steamID, uint networkID_ObjectIndex, int batteryUsesLeft, bool on) : base(type, behaviour, steamID, networkID_ObjectIndex, batteryUsesLeft, 0)
    {
        this.on = on;
    }
}
