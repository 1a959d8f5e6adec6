/*
 * Lets the local player start editing a networked text object by looking at it within use distance
 * and pressing the interact key, and keeps an edit lock on every peer. The raycast callbacks show
 * or hide a rename prompt, and pressing interact calls SendStartEditing. On the host that
 * broadcasts the start-edit message to the other peers and runs StartEdit locally; on a client it
 * only sends the request to the host. Deserialize handles that message by running StartEdit for
 * the named player, so the same lock check runs wherever the message is applied. Start caches the
 * network, the local player and the chat controller, and sending needs them.
 */
using System;

using UnityEngine;
using Steamworks;
using TMPro;
public class TrophyTextwriter : TextWriterObject, IRaycastable
{
    // Unity editor passed ======================================
#pragma warning disable 0649 // Disable never assigned warnings

    public bool editWithMouseHover = true;

#pragma warning restore 0649

    // Private fields ===========================================

    private Dravelin_Network network;
    /// <summary>
    /// Set in Start to the local player; SendStartEditing puts its steamID in the message, so
    /// requests from this object always name the local player.
    /// </summary>
    private Network_Player player;
    private ChatTextFieldController chat;

    // Methods ==================================================

    protected override void Start()
    {
        base.Start();

        network = ComponentManager<Dravelin_Network>.Value;
        player = network.GetLocalPlayer();
        chat = ComponentManager<ChatTextFieldController>.Value;
    }

    void IRaycastable.OnIsRayed()
    {
        // Nothing is shown and no input is read until the base object reports it is initialized.
        if (!hasBeenInitialized)
            return;

        if (!editWithMouseHover)
            return;

        // If we are in a menu
        if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy)
        {
            // While a menu is open or the item manager is busy, the prompt is hidden and
            // CheckForInteractInput is not reached, so interact presses are ignored.
            canvas.displayTextManager.HideDisplayTexts();
        }
        // Allow us to start editing
        else if (hasBeenInitialized && !GetIsBeingEdited() && canvas.CanOpenMenu && Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance))
        {
            // The prompt is shown and input is read only while nobody holds the edit lock, the
            // canvas allows a menu and the local player is within Player.UseDistance.
            DisplayRenamePrompt(true);
            CheckForInteractInput("Interact");
        }
        // Stop displaying our TextBox text
        else
        {
            DisplayRenamePrompt(false);
        }
    }

    void IRaycastable.OnRayEnter()
    {
        
    }

    void IRaycastable.OnRayExit()
    {
        // unset the display text
        if (canvas != null)
        {
            // The canvas can be null here, so the check keeps the exit callback from throwing.
            canvas.displayTextManager.HideDisplayTexts();
        }
    }

    public void CheckForInteractInput(string interactName)
    {

        if (MyInput.GetButtonDown(interactName))
        {
            SendStartEditing();
        }
    }

    public void DisplayRenamePrompt(bool value, string keyName = "Interact", int displayIndex = 0, bool clearOtherText = true, string termDisplayText = "Game/RewriteSign")
    {
        if (value)
        {
            // Looks up the localized term (by default Game/RewriteSign) and shows it next to the
            // main key bound to keyName in slot displayIndex.
            canvas.displayTextManager.ShowText(Helper.GetTerm(termDisplayText, false), MyInput.Keybinds[keyName].MainKey, displayIndex, 0, clearOtherText);
        }
        else
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }

    public void SendStartEditing()
    {
        Message_NetworkBehaviour_ID_SteamID startEditMessage = new Message_NetworkBehaviour_ID_SteamID(Messages.Sign_StartEdit, network.NetworkIDManager, ObjectIndex, player.steamID);

        if (Dravelin_Network.IsHost)
        {
            // The host both broadcasts the message and applies StartEdit itself; a client never
            // calls StartEdit here and only sends the request to the host.
            network.RPC(startEditMessage, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            StartEdit(network.GetPlayerFromID(startEditMessage.SteamID));
        }
        else
        {
            network.SendP2P(network.HostID, startEditMessage, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public bool StartEdit(Network_Player p_player)
    {
        // Returns false when someone already holds the lock, so a second request, local or remote,
        // changes nothing.
        if (GetIsBeingEdited())
            return false;

        // Only the editing player's machine disables chat typing and opens the writer menu; every
        // other peer only records the lock.
        if (p_player.IsLocalPlayer)
        {
            chat.DisableChatTyping();
            canvas.OpenMenuCloseOther(MenuType.TextWriter, true);
            textWriterMenu.StartWriting(this);
        }

        SetIsBeingEdited(true);
        return true;
    }

    public bool EndEdit()
    {
        // Mirror of StartEdit: returns false when no edit is in progress, otherwise clears the
        // lock on this peer only.
        if (!GetIsBeingEdited())
            return false;

        SetIsBeingEdited(false);
        return true;
    }

    public override void SendOnSignEdited(string p_newString)
    {
        base.SendOnSignEdited(p_newString);
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        // Fetches the network reference if Start has not set it yet, because GetPlayerFromID below
        // needs it.
        if (network == null)
            network = ComponentManager<Dravelin_Network>.Value;

        switch (msg.Type)
        {
            case Messages.Sign_StartEdit:
                Message_NetworkBehaviour_ID_SteamID startEditMessage = msg as Message_NetworkBehaviour_ID_SteamID;
                return StartEdit(network.GetPlayerFromID(startEditMessage.SteamID));

            case Messages.Sign_EndEdit:
                // An end-edit message clears the lock directly, without EndEdit's check, and is
                // always reported as handled.
                SetIsBeingEdited(false);
                return true;

            default:
                // Any other message type is left to the base class.
                return base.Deserialize(msg, remoteID);
        }
    }
}
