using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void KeybindsAreLoadedAtTheStartOfEitherScene()
    {
        foreach (string scene in new[] { Scenes.MainScene, Scenes.MainMenuScene })
        {
            Game.Load(scene);
            Assert.Equal(KeyCode.E, MyInput.Keybinds["Interact"].MainKey);
            Input.SetKey(KeyCode.Space, true);
            Game.Frames(1);
            Assert.True(MyInput.GetButton("Jump"));
            Input.ResetAll();
            Assert.Empty(Game.Errors);
        }
    }

    [Fact]
    public void SettingsAreSavedToTheFileAndKeybindsReassignedAndReset()
    {
        Game.Load(Scenes.MainMenuScene);
        Settings settings = ComponentManager<Settings>.Value;
        Click(GameObject.Find("Options"));
        Assert.True(settings.IsOpen);
        Game.Frames(1);

        Option<Slider>("Audio/musicVolume").value = 0.5f;
        FMODUnity.RuntimeManager.GetVCA("vca:/music").getVolume(out float music);
        Assert.Equal(0.5f, music);
        Option<Toggle>("Graphics/VSync").isOn = true;
        Option<Toggle>("General/MotionSickness").isOn = true;
        Slider sensitivity = Option<Slider>("Controls/Sensitivity");
        float defaultSensitivity = sensitivity.value;
        sensitivity.value = 2f;
        AssignKey("Keybind_Jump/Main", KeyCode.J);
        AssignKey("Keybind_Jump/Alt", KeyCode.K);
        Assert.Equal("J", Option<Text>("Controls/Keybind_Jump/Main/Text").text);
        Click(Option<Button>("CloseOptions").gameObject);

        Assert.False(settings.IsOpen);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Assert.True(GeneralSettingsBox.MotionSickness);
        Input.SetKey(KeyCode.K, true);
        Game.Frames(1);
        Assert.True(MyInput.GetButtonDown("Jump"));
        Input.ResetAll();
        RGD_Settings saved = settings.Load();
        Assert.Equal(0.5f, saved.audio.musicVolume);
        Assert.Equal(1, saved.graphics.vsync);
        Assert.True(saved.general.motionSickness);
        Assert.Equal((2f, "2.0"), (saved.controls.mouseSensitivity, Option<Text>("Controls/SensitivityValue").text));
        Assert.Contains(saved.controls.keybinds, k => k.Identifier == "Jump" && k.MainKey == KeyCode.J && k.AltKey == KeyCode.K);

        settings.Open();
        Click(Option<Button>("Controls/ResetKeybinds").gameObject);
        Option<Slider>("Audio/musicVolume").value = 1f;
        Option<Toggle>("Graphics/VSync").isOn = false;
        Option<Toggle>("General/MotionSickness").isOn = false;
        sensitivity.value = defaultSensitivity;
        settings.Close();
        settings.Open();
        settings.Close();
        Assert.Equal(KeyCode.Space, MyInput.Keybinds["Jump"].MainKey);
        Assert.Equal(KeyCode.None, settings.Load().controls.keybinds.First(k => k.Identifier == "Jump").AltKey);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void MainMenuMovesBetweenBoxesLoadsAndDeletesGamesAndVersionsAndKeepsTheCharacter()
    {
        Game.Load(Scenes.MainScene);
        string world = SaveAndLoad.CurrentGameFileName = "Menu world";
        for (int i = 0; i < 2; i++)
        {
            ComponentManager<SaveAndLoad>.Value.SaveGame(false);
            Game.Frames(2);
        }
        Game.Load(Scenes.MainMenuScene);

        Click("NewGame");
        Click("LoadGame");
        Assert.False(GameObject.Find("NewGameBox"));
        LoadGameBox load = Object.FindObjectOfType<LoadGameBox>();
        Click(load.GetComponentsInChildren<LoadGame_Selection>().First(s => s.WorldName == world).gameObject);
        Click("Versions");
        Assert.Equal(2, Versions().Length);
        Click("DeleteVersion");
        Assert.Contains(LoadGame_VersionSelection.selectedVersionSelection.text_LastPlayed.text, Find<Text>("DeleteVersionBox/Title").text);
        Click("YesDeleteVersion");
        Game.Frames(1);
        Assert.Single(Versions());
        Assert.False(Find<Button>("DeleteVersion").interactable);
        Click("LoadSelectedGame");
        Game.Frames(10);
        Assert.Equal(Scenes.MainScene, SceneManager.GetActiveScene().name);
        Assert.False(GameManager.IsInNewGame);
        Assert.Equal(world, SaveAndLoad.CurrentGameFileName);

        Game.Load(Scenes.MainMenuScene);
        Click("LoadGame");
        load = Object.FindObjectOfType<LoadGameBox>();
        Click(load.GetComponentsInChildren<LoadGame_Selection>().First(s => s.WorldName == world).gameObject);
        Click("DeleteGame");
        Assert.False(load.IsOpen);
        Click("YesDelete");
        Game.Frames(1);
        Assert.True(load.IsOpen);
        Assert.False(System.IO.Directory.Exists(SaveAndLoad.WorldPath + world));
        Assert.DoesNotContain(load.GetComponentsInChildren<LoadGame_Selection>(), s => s.WorldName == world);

        foreach ((int model, string name) in new[] { (1, "Sailor"), (0, "") })
        {
            Click("Character");
            Find<InputField>("CharacterBox/Name").text = name;
            Click(GameObject.Find("Model" + model).transform.Find("Select").gameObject);
            Click("Credits");
            Assert.True(Find<CreditsBox>("CreditsBox").IsOpen);
            Assert.False(GameObject.Find("CharacterBox"));
            RGD_Settings_Character character = ComponentManager<Settings>.Value.Load().character;
            Assert.Equal((name == "" ? SteamFriends.GetPersonaName() : name, model), (character.Name, character.ModelIndex));
        }

        Click("ExitGame");
        Click("ExitNo");
        Assert.False(GameObject.Find("ExitGameBox"));
        Click("ExitGame");
        Click("ExitYes");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Game.Errors);
        GameManager.IsQuittingGame = false;

        static LoadGame_VersionSelection[] Versions() => Object.FindObjectOfType<LoadGameVersionControlBox>().GetComponentsInChildren<LoadGame_VersionSelection>();
    }

    [Fact]
    public void ClosedBetaWindowNeedsTheNdaReadAndRefusesEveryKey()
    {
        Game.Load(Scenes.MainMenuScene);
        ClosedBetaWindow beta = Object.FindObjectOfType<ClosedBetaWindow>();
        Click("AcceptNDA");
        Assert.True(beta.window_NDA.activeSelf);
        beta.ndaScrollbar.value = 0f;
        Game.Frames(1);
        Click("AcceptNDA");
        Assert.False(beta.window_NDA.activeSelf);
        Assert.True(beta.window_steamKey.activeSelf);

        foreach ((string key, string error) in new[] { ("ABCDE-12345", "Wrong format, use: XXXXX-XXXXX-XXXXX"), ("abcde-12345-fghij", "No keys available") })
        {
            beta.inputField_SteamKey.text = key;
            Game.Frames(1);
            Assert.Equal(error, beta.errorText.text);
            Assert.False(beta.button_acceptSteam.interactable);
            Click("AcceptSteamKey");
            Assert.True(beta.window_background.activeSelf);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void ChatShowsMessagesWithTheSendersNameAndRefusesCommandsOfNonDevelopers()
    {
        Game.Load(Scenes.MainScene);
        Network_Player player = ComponentManager<Network_Player>.Value;
        ChatManager chat = ComponentManager<ChatManager>.Value;
        foreach (string line in new[] { "Hello raft", "/give Plank 5", "!cheat" })
        {
            Game.Press(KeyCode.Return);
            Assert.True(ChatTextFieldController.IsChatWindowSelected);
            Find<InputField>("ChatInput").text = line;
            Game.Press(KeyCode.Return);
            Assert.False(ChatTextFieldController.IsChatWindowSelected);
        }
        CSteamID remote = new CSteamID(76561198000000999UL);
        chat.Deserialize(new Message_IngameChat(Messages.Ingame_Chat_Message, chat, remote, "Ahoy"), remote);

        ChatMessagePanel[] panels = chat.GetComponentsInChildren<ChatMessagePanel>();
        Assert.Equal(new[] { (player.characterSettings.Name, "Hello raft"), (SteamFriends.GetFriendPersonaName(remote), "Ahoy") },
            panels.Select(panel => (panel.usernameText.text, panel.chatText.text)));
        Assert.Equal(0, player.Inventory.GetItemCount("Plank"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void PauseMenuStopsTheGameAndItsInputOffersUnstuckAndOptionsAndResumes()
    {
        Game.Load(Scenes.MainScene);
        PauseMenu menu = ComponentManager<PauseMenu>.Value;
        Unstuck_Tracker tracker = ComponentManager<Network_Player>.Value.UnstuckTracker;
        tracker.transform.SetParent(null);
        tracker.transform.position = new Vector3(20f, 0f, -20f);
        Game.Seconds(31f);
        Assert.True(tracker.IsConsideredStuck);
        Game.Press(KeyCode.Escape);
        Assert.Equal((MenuType.PauseMenu, 0f), (CanvasHelper.ActiveMenu, Time.timeScale));
        Input.SetKey(KeyCode.Space, true);
        Game.Frames(1);
        Assert.False(MyInput.GetButton("Jump"));
        Input.ResetAll();

        Click("UnstuckButton");
        Assert.False(menu.buttonHolderPanel.activeSelf);
        Click("NoUnstuckButton");
        Assert.True(tracker.IsConsideredStuck);
        Click("UnstuckButton");
        Click("YesUnstuckButton");
        Assert.False(tracker.IsConsideredStuck);
        Assert.False(menu.unstuckPanel.activeSelf);
        Assert.True(menu.buttonHolderPanel.activeSelf);

        Click("OptionsButton");
        Assert.True(ComponentManager<Settings>.Value.IsOpen);
        Click(Option<Button>("CloseOptions").gameObject);
        Assert.False(ComponentManager<Settings>.Value.IsOpen);
        Assert.Equal(MenuType.PauseMenu, CanvasHelper.ActiveMenu);
        Click("ContinueButton");
        Assert.Equal((MenuType.None, 1f), (CanvasHelper.ActiveMenu, Time.timeScale));
        Assert.False(menu.pausePanel.activeSelf);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NotesPickedUpOrSentUnlockInTheNotebookWhosePagesTurnAndNotesZoom()
    {
        Game.Load(Scenes.MainScene);
        Network_Player player = ComponentManager<Network_Player>.Value;
        NoteBook noteBook = ComponentManager<NoteBook>.Value;
        NoteBookUI book = player.NoteBookUI;
        Game.Use(Object.FindObjectOfType<NoteBookNotePickup>());
        Assert.False(GameObject.Find("NoteBookNote_1"));
        noteBook.Deserialize(new Message_NoteBook_SetNoteState(Messages.NoteBook_SetNoteUnlockState, ComponentManager<Dravelin_Network>.Value.NetworkIDManager, noteBook.ObjectIndex, 3, true), player.steamID);
        Assert.Equal(new[] { 1, 3 }, NoteBook.unlockedNoteBookIndexes);

        Game.Press(KeyCode.N);
        Assert.True(book.isDisplayed);
        Assert.True(GameObject.Find("Note1"));
        Assert.False(GameObject.Find("Note2"));
        Click("NextPage");
        Assert.Equal(2u, book.GetCurrentPageIndex());
        Assert.False(GameObject.Find("Note1"));
        Assert.True(GameObject.Find("Note3"));
        Click("NextPage");
        Assert.Equal(2u, book.GetCurrentPageIndex());
        Click("PreviousPage");
        GameObject note = GameObject.Find("Note1");
        Click(note);
        Game.Frames(10);
        Assert.Equal(book.enhancePoint, note.transform.parent);
        Game.Press(KeyCode.N);
        Assert.False(book.isDisplayed);
        Assert.Equal("Page0", note.transform.parent.name);
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void NotificationsAreShownOneAfterAnother()
    {
        Game.Load(Scenes.MainScene);
        NotificationManager manager = ComponentManager<NotificationManager>.Value;
        Network_Player player = ComponentManager<Network_Player>.Value;
        Inventory_ResearchTable research = ComponentManager<Inventory_ResearchTable>.Value;
        Game.Use(Object.FindObjectOfType<NoteBookNotePickup>());
        research.LearnItemNetworked(ItemManager.GetItemByName("SteeringWheel"), player.steamID);
        research.ResearchBlueprint(ItemManager.GetItemByName("Blueprint_Sail"));
        ComponentManager<QuestItemManager>.Value.AddQuestItemsNetworked(true, new QuestItem(QuestItemManager.GetSOQuestItemFromType(QuestItemType.Tangaroa_Token), 2));

        foreach ((string notification, string text) in new[] { ("NoteBookNote", null), ("Research", "SteeringWheel"), ("ResearchBlueprint", "Sail"), ("QuestItem", "2x Token") })
        {
            Game.Frames(4);
            Notification shown = manager.GetComponentsInChildren<Notification>().Single(n => n.active);
            Assert.Equal(notification, shown.identifier);
            if (text != null)
            {
                Assert.Contains(shown.GetComponentsInChildren<Text>(true), t => t.text == text);
            }
            Game.Seconds(1f);
        }
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheBuildMenuShowsTheChosenCategoryAndBlockWithItsCost()
    {
        Game.Load(Scenes.MainScene);
        Network_Player player = ComponentManager<Network_Player>.Value;
        Game.Hold(player, "Hammer");
        Input.SetKey(KeyCode.Mouse1, true);
        Game.Frames(2);
        Assert.Equal(MenuType.BuildMenu, CanvasHelper.ActiveMenu);
        Assert.Equal("Foundation", Find<Text>("SelectedBlockName").text);

        PointerEnter("Navigation");
        PointerEnter("SelectSail");
        Assert.Equal("Sail", Find<Text>("SelectedBlockName").text);
        Assert.Equal("Sail", player.BlockCreator.GetCurrentBlockType().UniqueName);
        PointerEnter("Foundations");
        Assert.False(GameObject.Find("SelectSail"));
        Game.Frames(1);
        Assert.Equal("Foundation", player.BlockCreator.GetCurrentBlockType().UniqueName);
        Assert.Equal("Plank", Find<Text>("PanelCost/Cost0/Name").text);
        Assert.EndsWith("/2", Find<Text>("PanelCost/Cost0/Amount").text);
        Assert.False(GameObject.Find("Cost1"));

        Input.SetKey(KeyCode.Mouse1, false);
        Game.Frames(1);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(GameObject.Find("BuildPanel"));
        Assert.False(GameObject.Find("SelectFoundation"));
        Assert.Empty(Game.Errors);

        static void PointerEnter(string name) => ExecuteEvents.Execute(GameObject.Find(name), new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
    }

    [Fact]
    public void TheColourMenuOpensWhileTheRightButtonIsHeldWithThePaintBrush()
    {
        Game.Load(Scenes.MainScene);
        Game.Hold(ComponentManager<Network_Player>.Value, "PaintBrush");
        Input.SetKey(KeyCode.Mouse1, true);
        Game.Frames(2);
        Assert.Equal(MenuType.PaintMenu, CanvasHelper.ActiveMenu);
        Assert.True(GameObject.Find("ColorPanel"));
        Input.SetKey(KeyCode.Mouse1, false);
        Game.Frames(2);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(GameObject.Find("ColorPanel"));
        Assert.Empty(Game.Errors);
    }

    [Fact]
    public void TheResearchMenuOpensAtTheTableAndClosesWithCancel()
    {
        Game.Load(Scenes.MainScene);
        Game.Seconds(1f);
        Network_Player player = ComponentManager<Network_Player>.Value;
        Game.GiveMaterials(player, "ResearchTable");
        ResearchTable table = Game.Build(player, "ResearchTable", new Vector3(0f, 0.1f, 1.5f)).GetComponentInChildren<ResearchTable>();
        Game.Use(table);
        Assert.Equal(MenuType.Inventory, CanvasHelper.ActiveMenu);
        Assert.True(GameObject.Find("PlayerInventory") && GameObject.Find("Research"));
        Assert.Contains(GameObject.Find("MenuItems").GetComponentsInChildren<ResearchMenuItem>(), item => item.GetItem().UniqueName == "Cupboard");
        Game.Seconds(0.2f);
        Game.Press(KeyCode.Escape);
        Assert.Equal(MenuType.None, CanvasHelper.ActiveMenu);
        Assert.False(table.IsOccupied);
        Assert.False(GameObject.Find("PlayerInventory") || GameObject.Find("Research"));
        Assert.Empty(Game.Errors);
    }

    private static void AssignKey(string keybind, KeyCode key)
    {
        Click(Option<Button>("Controls/" + keybind).gameObject);
        Game.Frames(1);
        Input.SetKey(key, true);
        Game.Frames(2);
        Input.ResetAll();
        Game.Frames(1);
        Assert.False(KeybindInterface.AssigningKey);
    }

    /// <summary>Runs first (see Game.StartFirst), in the menu that the program starts with.</summary>
    public class AtTheStart
    {
        [Fact]
        public void TheJoinBoxJoinsAnAbsentHostCancelsAndJoinsAgainUntilItTimesOut()
        {
            Assert.Null(ComponentManager<Dravelin_Network>.Value);
            Game.Load(Scenes.MainMenuScene);
            Click("JoinGame");
            Assert.True(Find<JoinGameBox>("JoinGameBox").IsOpen);
            InputField hostID = Find<InputField>("JoinGameBox/HostID");
            CSteamID unreachable = new CSteamID(76561198000000998UL);
            foreach (string id in new[] { "raft", SteamUser.GetSteamID().ToString(), unreachable.ToString() })
            {
                hostID.text = id;
                Assert.Equal(id == unreachable.ToString(), Find<Button>("JoinGameBox/Join").interactable);
            }
            Assert.Equal(SteamFriends.GetFriendPersonaName(unreachable), Find<Text>("JoinGameBox/HostName").text);
            Click(Find<Button>("JoinGameBox/Join").gameObject);
            ConnectingBox connecting = Find<ConnectingBox>("ConnectingBox");
            Assert.StartsWith("Menu/Connecting... ", connecting.connectingText.text);
            Click(connecting.button_cancel);
            Assert.False(connecting.gameObject.activeSelf || ComponentManager<Dravelin_Network>.Value.HostID.IsValid());
            Click(Find<Button>("JoinGameBox/Join").gameObject);
            Assert.True(connecting.gameObject.activeSelf);
            Game.Seconds(10.1f);
            Assert.Equal("Menu/ConnectTimeout", connecting.connectingText.text);
            Assert.True(connecting.button_ok.activeSelf && !connecting.button_cancel.activeSelf);
            Click(connecting.button_ok);
            Assert.False(connecting.gameObject.activeSelf);
            Assert.Empty(Game.Errors);
        }
    }

    private static T Find<T>(string path)
    {
        string[] names = path.Split('/', 2);
        GameObject go = GameObject.Find(names[0]);
        return (names.Length > 1 ? go.transform.Find(names[1]).gameObject : go).GetComponent<T>();
    }

    private static void Click(string name)
    {
        Click(GameObject.Find(name));
    }

    private static T Option<T>(string path)
    {
        return ComponentManager<Settings>.Value.transform.Find("OptionsCanvas/" + path).GetComponent<T>();
    }

    private static void Click(GameObject go)
    {
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }
}
