/*
 * Runs a networked research table that one player at a time can open. While open, that player's
 * inventory is linked to the shared research inventory through a slot created for this table.
 * Placing the table instantiates the slot in the shared grid. The inventory is held in a static
 * field that every table shares and that is cleared on quit. Opening and closing follow the host:
 * the host applies a change and broadcasts it, while clients send requests that the host checks in
 * Deserialize. occupyingPlayerID is the shared occupancy state: Open sets it and Close clears it,
 * and on the occupant's machine Close also tears down the menu.
 */
using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class ResearchTable : MonoBehaviour_Network, SceneEventInterface, IRaycastable
{
    public Inventory_ResearchTable InventoryReference
    {
        get
        {
            return ResearchTable.inventoryReference;
        }
    }

    public Slot Slot
    {
        get
        {
            return this.slot;
        }
    }

    public bool IsOccupied
    {
        get
        {
            // An invalid CSteamID means no occupant; Close clears the ID back to that state.
            return this.occupyingPlayerID.IsValid();
        }
    }

    public void OnBlockPlaced()
    {
        this.hasBeenPlaced = true;
        this.network = ComponentManager<Dravelin_Network>.Value;
        this.canvas = ComponentManager<CanvasHelper>.Value;
        ResearchTable.inventoryReference = ComponentManager<Inventory_ResearchTable>.Value;
        this.localPlayer = this.network.GetLocalPlayer();
        Dravelin_Network.OnDisconnectEvent += this.OnClientDisconnect;
        // The slot is parented under the shared grid, named after this table's ObjectIndex and
        // sized to one grid cell. It stays hidden until this table is opened, and it is added to
        // allSlots so OnDestroy can remove it again.
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(ResearchTable.inventoryReference.slotPrefab, ResearchTable.inventoryReference.gridLayoutGroup.transform);
        RectTransform component = gameObject.GetComponent<RectTransform>();
        gameObject.name = "ResearchSlot " + this.ObjectIndex;
        gameObject.transform.localScale = ResearchTable.inventoryReference.slotPrefab.transform.localScale;
        component.localPosition = new Vector3(0f, 0f);
        component.sizeDelta = ResearchTable.inventoryReference.gridLayoutGroup.cellSize;
        this.slot = gameObject.GetComponent<Slot>();
        this.slot.InitializeEventListeners(ResearchTable.inventoryReference);
        this.slot.gameObject.SetActive(false);
        ResearchTable.inventoryReference.allSlots.Add(this.slot);
    }

    public void OnIsRayed()
    {
        if (!this.hasBeenPlaced)
        {
            return;
        }
        // While anyone occupies the table, no open prompt is shown to anyone.
        if (this.occupyingPlayerID.IsValid())
        {
            this.canvas.displayTextManager.HideDisplayTexts();
            return;
        }
        if (!PlayerItemManager.IsBusy && this.canvas.CanOpenMenu && Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
        {
            this.canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Open", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
            if (MyInput.GetButtonDown("Interact"))
            {
                this.canvas.displayTextManager.HideDisplayTexts();
                Message_NetworkBehaviour_SteamID message_NetworkBehaviour_SteamID = new Message_NetworkBehaviour_SteamID(Messages.ResearchTable_Open, this, this.localPlayer.steamID);
                // The host opens at once and tells the others. A client only sends the request and
                // opens once the host's answer reaches Deserialize.
                if (Dravelin_Network.IsHost)
                {
                    this.network.RPC(message_NetworkBehaviour_SteamID, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                    this.Open(true, this.localPlayer.steamID);
                    return;
                }
                this.network.SendP2P(this.network.HostID, message_NetworkBehaviour_SteamID, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        this.canvas.displayTextManager.HideDisplayTexts();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (this.hasBeenPlaced)
        {
            Dravelin_Network.OnDisconnectEvent -= this.OnClientDisconnect;
        }
        // Closing before the slot is removed tears down the UI and occupancy state while the slot
        // still exists.
        this.Close();
        // The static reference may already be null after a Quit scene event, so it is checked
        // before the slot is removed.
        if (this.slot != null && ResearchTable.inventoryReference != null && ResearchTable.inventoryReference.allSlots.Contains(this.slot))
        {
            ResearchTable.inventoryReference.allSlots.Remove(this.slot);
            UnityEngine.Object.Destroy(this.slot.gameObject);
        }
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.Quit)
        {
            // Nulling the shared reference on quit forces the next OnBlockPlaced to fetch the
            // current inventory again.
            ResearchTable.inventoryReference = null;
        }
    }

    private void Update()
    {
        // Only the local occupant can close, and only after canClose turns on. Interact also opens
        // the table, so the 0.1 s delay set in Open stops the same press from closing it in that
        // frame.
        if (this.IsOccupied && this.canClose && this.occupyingPlayerID == this.localPlayer.steamID && (MyInput.GetButtonDown("Interact") || MyInput.GetButtonDown("Cancel") || MyInput.GetButtonDown("Inventory")))
        {
            // The close message carries the slot's contents so that every machine restores the
            // same item into the table slot.
            Message_ResearchTable_Close message_ResearchTable_Close = new Message_ResearchTable_Close(Messages.ResearchTable_Close, this, this.slot);
            if (Dravelin_Network.IsHost)
            {
                this.network.RPC(message_ResearchTable_Close, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                this.Close();
                return;
            }
            this.network.SendP2P(this.network.HostID, message_ResearchTable_Close, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    private bool Open(bool asLocalPlayer, CSteamID playerID)
    {
        if (this.IsOccupied)
        {
            return false;
        }
        this.occupyingPlayerID = playerID;
        // The open animation runs on every machine, while the menu setup below runs only on the
        // occupant's own machine.
        this.animator.SetBool("Open", true);
        if (asLocalPlayer)
        {
            ResearchTable.inventoryReference.SetTable(this);
            this.slot.gameObject.SetActive(true);
            this.canvas.OpenMenuCloseOther(MenuType.Inventory, false);
            ResearchTable.inventoryReference.Show();
            PlayerItemManager.IsBusy = true;
            this.canClose = false;
            // AllowCloseWithUseButton turns canClose back on after 0.1 seconds.
            base.Invoke("AllowCloseWithUseButton", 0.1f);
            // Linking the two inventories to each other lets items move both ways between the
            // player and the research inventory.
            this.localPlayer.Inventory.secondInventory = ResearchTable.inventoryReference;
            ResearchTable.inventoryReference.secondInventory = this.localPlayer.Inventory;
            // Update runs only while the component is enabled; Close disables it again.
            base.enabled = true;
        }
        return true;
    }

    private void Close()
    {
        if (!this.IsOccupied)
        {
            return;
        }
        // The menu, slot visibility, inventory links and busy flag are undone only on the
        // occupant's machine. The animator and occupant ID are reset everywhere.
        if (this.localPlayer.steamID == this.occupyingPlayerID)
        {
            this.localPlayer.Inventory.secondInventory = null;
            ResearchTable.inventoryReference.secondInventory = null;
            if (this.slot != null)
            {
                this.slot.gameObject.SetActive(false);
            }
            ResearchTable.inventoryReference.SetTable(null);
            ResearchTable.inventoryReference.Hide();
            this.canvas.CloseMenu(MenuType.Inventory);
            PlayerItemManager.IsBusy = false;
            this.canClose = false;
            // This cancels a pending AllowCloseWithUseButton, so a quick close can't turn canClose
            // back on afterward.
            base.CancelInvoke();
            base.enabled = false;
        }
        this.animator.SetBool("Open", false);
        this.occupyingPlayerID.Clear();
    }

    private void AllowCloseWithUseButton()
    {
        this.canClose = true;
    }

    private void OnClientDisconnect(CSteamID steamID, DisconnectReason reason)
    {
        // Only a timeout of the player who occupies the table frees it; other disconnect reasons
        // and other players leave it as it is.
        if (reason == DisconnectReason.Timeout && this.occupyingPlayerID.IsValid() && this.occupyingPlayerID == steamID)
        {
            this.Close();
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_ResearchTable(RGDType.Block_ResearchTable, base.GetComponent<Block>(), this);
    }

    public override void Serialize_Create()
    {
        // The create message carries the current occupant and the slot contents, so a machine that
        // receives it can show the table as open and fill the slot.
        this.AddMessage(new Message_ResearchTable_Create(Messages.ResearchTable_Create, this, this.occupyingPlayerID, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Messages type = msg.Type;
        switch (type)
        {
            case Messages.ResearchTable_Create:
                {
                    Message_ResearchTable_Create message_ResearchTable_Create = msg as Message_ResearchTable_Create;
                    CSteamID steamID = message_ResearchTable_Create.SteamID;
                    if (steamID.IsValid())
                    {
                        // The occupant is opened as remote (asLocalPlayer false), so only the
                        // animation and occupancy change on this machine.
                        this.Open(false, steamID);
                    }
                    message_ResearchTable_Create.rgdSlot.RestoreSlot(this.slot);
                    return false;
                }
            case Messages.ResearchTable_Open:
                {
                    Message_NetworkBehaviour_SteamID message_NetworkBehaviour_SteamID = msg as Message_NetworkBehaviour_SteamID;
                    CSteamID steamID2 = message_NetworkBehaviour_SteamID.SteamID;
                    // On the host, a request is refused when the player ID it names differs from
                    // the sender.
                    if (Dravelin_Network.IsHost && steamID2 != remoteID)
                    {
                        return false;
                    }
                    // The inventory UI opens only on the machine whose local player matches the
                    // requested ID. The method returns false when the ID is invalid or the table
                    // is already occupied.
                    return steamID2.IsValid() && this.Open(steamID2 == this.localPlayer.steamID, steamID2);
                }
            case Messages.ResearchTable_Close:
                {
                    Message_ResearchTable_Close message_ResearchTable_Close = msg as Message_ResearchTable_Close;
                    // The host accepts a close only from the current occupant.
                    if (Dravelin_Network.IsHost && (!this.IsOccupied || this.occupyingPlayerID != remoteID))
                    {
                        return false;
                    }
                    this.Close();
                    // The slot is restored from the message after Close, so every machine ends
                    // with the contents the occupant sent.
                    message_ResearchTable_Close.rgdSlot.RestoreSlot(this.slot);
                    return true;
                }
            case Messages.ResearchTable_Research:
                {
                    // The item is resolved from its index. An unknown index or a failed Research
                    // returns false, and nothing is removed.
                    Item_Base itemByIndex = ItemManager.GetItemByIndex((msg as Message_ResearchTable_ResearchOrLearn).itemIndex);
                    if (itemByIndex != null && ResearchTable.inventoryReference.Research(itemByIndex, false))
                    {
                        if (this.IsOccupied && this.occupyingPlayerID == this.localPlayer.steamID)
                        {
                            // Only the occupant's machine takes one item out of the table slot.
                            this.slot.RemoveItem(1);
                        }
                        return true;
                    }
                    return false;
                }
            default:
                return false;
        }
    }

    [SerializeField]
    private Animator animator;

    private static Inventory_ResearchTable inventoryReference;

    private CanvasHelper canvas;

    private Dravelin_Network network;

    private Network_Player localPlayer;

    private CSteamID occupyingPlayerID;

    private bool hasBeenPlaced;

    private bool canClose;

    public Slot slot;
}
