/*
 * Routes in-game chat between peers and the local UI. On the host, SendChatMessage handles the
 * text locally and RPCs it to the other peers; a client only sends it to the host. Deserialize
 * passes incoming chat to HandleChatMessageInput. That method tries the text as a cheat and as a
 * terminal command, shows it in the UI only if neither matched, and then raises the static
 * OnRecieveChatMessage event. The instance registers itself in ComponentManager during Awake,
 * which lets the static debug helpers find it.
 */
using UnityEngine;
using Steamworks;

public class ChatManager : MonoBehaviour_Network
{
    [HideInInspector]
    public Dravelin_Network network;

    public ChatTextFieldController chatFieldController;

    #region Action Events
    public delegate void OnRecieveChatMessageAction();

    /// <summary>
    /// The event is static and is raised after every handled message, including cheats and terminal
    /// commands.
    /// </summary>
    public static event OnRecieveChatMessageAction OnRecieveChatMessage;
    #endregion

    void Awake()
    {
        // Registered in Awake so that lookups made from other components' Start find this
        // instance.
        ComponentManager<ChatManager>.Value = this;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        chatFieldController = GetComponent<ChatTextFieldController>();

        // Only a host starting a new game registers this behaviour with NetworkUpdateManager.
        if (Dravelin_Network.IsHost && GameManager.IsInNewGame)
        {
            NetworkUpdateManager.SetIndexForBehaviour(this);
            NetworkUpdateManager.AddBehaviour(this);
        }
    }

    public override RGD Serialize_Save()
    {
        return new RGD_NetworkBehaviour(RGDType.NetworkBehaviour_ChatManager, this);
    }

    public override void Serialize_Create()
    {
        AddMessage(new Message_NetworkBehaviour(Messages.Create_Chat_Manager, this));
    }

    #region Deserialization
    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.Ingame_Chat_Message:
                Message_IngameChat messageMsg = msg as Message_IngameChat;

                // The host accepts a message only from the peer it names as its sender; a client
                // accepts only messages from the host, or any message while network is still
                // unset. A rejected message still returns true, so the base never processes it.
                if (Dravelin_Network.IsHost)
                {
                    if (messageMsg.SteamID != remoteID)
                        return true;
                }
                else if (network != null && remoteID != network.HostID)
                {
                    return true;
                }

                HandleChatMessageInput(messageMsg.messageText, messageMsg.SteamID);

                return true;

        }

        return base.Deserialize(msg, remoteID);
    }
    #endregion

    // Sending chat message to be a debug for testing purposes
    public static void SendDebugChatMessage(string message)
    {
        // These locals start null, so both checks always pass and each call looks up the
        // ChatManager and the local player afresh.
        ChatManager chatManager = null;
        Network_Player appendPlayer = null;

        if (chatManager == null)
        {
            chatManager = ComponentManager<ChatManager>.Value;
        }

        if (appendPlayer == null)
        {
            appendPlayer = ComponentManager<Network_Player>.Value;
        }

        // Goes through the normal send path, so other peers see the text as if the local player
        // had typed it.
        chatManager.SendChatMessage(message, appendPlayer.steamID);
    }

    // Local debugging chat message for messaging local client
    public static void LocalDebugChatMessage(string message)
    {
        ChatManager chatManager = null;
        Network_Player appendPlayer = null;

        if (chatManager == null)
        {
            chatManager = ComponentManager<ChatManager>.Value;
        }

        if (appendPlayer == null)
        {
            appendPlayer = ComponentManager<Network_Player>.Value;
        }

        // Handled only on this client and never sent over the network.
        chatManager.HandleChatMessageInput(message, appendPlayer.steamID);
    }

    // The outer method for starting the chat message recieving and distrubiting procedure
    public void SendChatMessage(string p_message, CSteamID p_steamID)
    {
        // Before Start assigns network, the message is dropped without notice.
        if (network == null)
        {
            return;
        }

        Message_IngameChat chatMessage = new Message_IngameChat(Messages.Ingame_Chat_Message, this, p_steamID, p_message);

        if (Dravelin_Network.IsHost)
        {
            // The host handles its own text first and then sends the same message to the other
            // peers.
            HandleChatMessageInput(p_message, p_steamID);

            network.RPC(chatMessage, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            // A client only forwards to the host and does not handle the text locally here.
            network.SendP2P(network.HostID, chatMessage, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    // Inner method for handling the messages
    public void HandleChatMessageInput(string text, CSteamID textWriterSteamID)
    {
        // Both checks always run, so one text can be treated as a cheat and a terminal command
        // alike.
        bool wasCheat = chatFieldController.HandleChatMessageAsCheat(text, textWriterSteamID);
        bool wasTerminal = chatFieldController.HandleChatMessageAsTerminalCommando(text, textWriterSteamID);

        if (!wasCheat && !wasTerminal)
        {
            chatFieldController.AddUITextMessage(text, textWriterSteamID);
        }

        SendRecieveChatMessageAction();
    }

    // Sending a message on the OnRecieveChatMessage static action
    private void SendRecieveChatMessageAction()
    {
        if (OnRecieveChatMessage != null)
        {
            OnRecieveChatMessage();
        }
    }
}

[System.Serializable]
public class Message_IngameChat : Message_NetworkBehaviour_SteamID
{
    /// <summary>
    /// The chat text carried alongside the sender's Steam ID from the base message.
    /// </summary>
    public string messageText;

    public Message_IngameChat(Messages type, MonoBehaviour_Network behaviour, CSteamID steamID, string p_messageText) : base(type, behaviour, steamID)
    {
        messageText = p_messageText;
    }
}
