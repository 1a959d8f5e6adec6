/*
 * Drives the new-game panel. Every frame it checks the typed world name against the save folder,
 * and it enables the create button only for a non-empty, unused name with no invalid Windows
 * characters. Create stores the friendly-fire flag and the trimmed name in static game state. It
 * then asks the network component fetched in Start to host, passing the dropdown's join setting
 * and the password. The join setting also decides whether the friendly-fire and password fields
 * are visible.
 */
using System;
using System.IO;
using UnityEngine.UI;
using UnityEngine;

public class NewGameBox : MenuBox
{
    [SerializeField][Header("Components")] private InputField inputfield_GameName;
    [SerializeField] private Dropdown authSettingDropdown;
    [SerializeField]private Toggle toggle_FriendlyFire;
    [SerializeField] private Button createGameButton;
    [SerializeField] private Text text_nameFeedback;
    [SerializeField] private InputField inputfield_Password;
    [SerializeField] private TabGroup tabGroup;

    private Dravelin_Network network;

    void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    public override void Update()
    {
        base.Update();

        String enteredWorldName = inputfield_GameName.text;

        //empty world name
        if (String.IsNullOrEmpty(enteredWorldName))
        {
            text_nameFeedback.text = I2.Loc.LocalizationManager.GetTranslation("Menu/EmptyName");
            createGameButton.interactable = false;
            return;
        }

        //file already exists
        if (File.Exists(SaveAndLoad.WorldPath + enteredWorldName + ".rgd") || Directory.Exists(SaveAndLoad.WorldPath + enteredWorldName))
        {
            text_nameFeedback.text = I2.Loc.LocalizationManager.GetTranslation("Menu/NameExists");
            createGameButton.interactable = false;
            return;
        }

        //free
        text_nameFeedback.text = String.Empty;
        createGameButton.interactable = true;

        // This check runs after the feedback text is cleared, so an invalid character disables the
        // button without showing any message.
        if (enteredWorldName.ContainsInvalidWindowsCharacter()) createGameButton.interactable = false;
    }

    public override void Open()
    {
        base.Open();

        if(tabGroup == null)
            Debug.LogError("TabGroup is null, add it in the newgame box");

        // When the selected tab is a game-mode tab, its mode is made current on opening, so the
        // active mode matches the visible tab.
        if(tabGroup.SelectedTabButton is TabButtonGameMode)
            GameModeValueManager.SelectCurrentGameMode(((TabButtonGameMode)tabGroup.SelectedTabButton).ButtonGameMode);
    }

    //Button OnClick
    public void Button_Close()
    {
        Close();
    }

    //Button OnClick
    public void Button_CreateNewGame()
    {
        GameManager.IsInNewGame = true;
        GameManager.FriendlyFire = toggle_FriendlyFire.isOn;
        SaveAndLoad.CurrentGameFileName = inputfield_GameName.text.TrimEnd();
        network.HostGame(CheckAuthSettingFromDropdown(), inputfield_Password.text);
    }

    public void OnAllowFriendsToggle()
    {
        // Both fields are hidden only when the dropdown maps to ALLOW_NONE, which is index 1.
        toggle_FriendlyFire.gameObject.SetActive(CheckAuthSettingFromDropdown() != RequestJoinAuthSetting.ALLOW_NONE);
        inputfield_Password.gameObject.SetActive(CheckAuthSettingFromDropdown() != RequestJoinAuthSetting.ALLOW_NONE);
    }

    //Code for button event
    public RequestJoinAuthSetting CheckAuthSettingFromDropdown()
    {
        // Index 0 maps to friends, 1 to none and 2 to all; any other index keeps this starting
        // value of friends.
        RequestJoinAuthSetting temp = RequestJoinAuthSetting.ALLOW_FRIENDS;

        switch (authSettingDropdown.value)
        {
            case 0:
                temp = RequestJoinAuthSetting.ALLOW_FRIENDS;
                break;
            case 1:
                temp = RequestJoinAuthSetting.ALLOW_NONE;
                break;
            case 2:
                temp = RequestJoinAuthSetting.ALLOW_ALL;
                break;
        }

        return temp;
    }
}
