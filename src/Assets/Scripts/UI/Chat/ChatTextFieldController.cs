using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class ChatTextFieldController : MonoBehaviour
{
    public static bool IsChatWindowSelected { get; private set; }

    [SerializeField] private InputField inputField;
    [SerializeField] private ChatMessagePanel chatMessagePrefab;
    [SerializeField] private Transform chatMessageParent;
    [SerializeField] private int maxChatMessages = 50;
    [SerializeField] private string cheatPrefix = "/";
    [SerializeField] private string terminalPrefix = "!";

    private readonly Queue<ChatMessagePanel> chatMessages = new Queue<ChatMessagePanel>();
    private ChatManager chatManager;
    private Dravelin_Network network;

    private void Awake()
    {
        ComponentManager<ChatTextFieldController>.Value = this;
    }

    private void Start()
    {
        chatManager = GetComponent<ChatManager>();
        network = ComponentManager<Dravelin_Network>.Value;
        inputField.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        IsChatWindowSelected = false;
    }

    private void Update()
    {
        bool submit = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter);

        if (IsChatWindowSelected)
        {
            if (submit)
            {
                string text = inputField.text.Trim();
                DisableChatTyping();

                if (text != string.Empty)
                {
                    chatManager.SendChatMessage(text, network.LocalSteamID);
                }
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                DisableChatTyping();
            }
        }
        else if (submit && CanvasHelper.ActiveMenu == MenuType.None)
        {
            IsChatWindowSelected = true;
            inputField.text = string.Empty;
            inputField.gameObject.SetActive(true);
        }
    }

    public void DisableChatTyping()
    {
        IsChatWindowSelected = false;
        inputField.text = string.Empty;
        inputField.gameObject.SetActive(false);
    }

    public void AddUITextMessage(string text, CSteamID steamID)
    {
        ChatMessagePanel panel = Instantiate(chatMessagePrefab, chatMessageParent);
        Network_Player player = network.GetPlayerFromID(steamID);

        panel.usernameText.text = player != null ? player.characterSettings.Name : SteamFriends.GetFriendPersonaName(steamID);
        if (player != null)
        {
            panel.uiImage.sprite = player.GetSmallSteamProfile();
        }
        panel.SetText(text);

        chatMessages.Enqueue(panel);
        if (chatMessages.Count > maxChatMessages)
        {
            Destroy(chatMessages.Dequeue().gameObject);
        }
    }

    public bool HandleChatMessageAsCheat(string text, CSteamID steamID)
    {
        if (!text.StartsWith(cheatPrefix))
        {
            return false;
        }

        if (Cheat.AllowCheatsForUser(steamID))
        {
            Cheat.HandleCheatCode(text, cheatPrefix, steamID);
        }

        return true;
    }

    public bool HandleChatMessageAsTerminalCommando(string text, CSteamID steamID)
    {
        if (!text.StartsWith(terminalPrefix))
        {
            return false;
        }

        if (Cheat.IsUserDev(steamID))
        {
            Cheat.HandleTerminalCommand(text, terminalPrefix, steamID);
        }

        return true;
    }
}
