using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildMainMenuScene()
    {
        Dravelin_Network network = CreateNetwork();
        SoundManagerPart();
        CreateSettings();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = new GameObject("StartMenuCanvas", typeof(Canvas), typeof(GraphicRaycaster));
        StartMenuScreen menu = canvas.AddComponent<StartMenuScreen>();

        NewGameBox newGame = Box<NewGameBox>(canvas.transform, "NewGameBox");
        Transform box = newGame.transform;
        Dropdown friends = Add<Dropdown>(box, "AuthSetting");
        friends.options.AddRange(new[] { new Dropdown.OptionData("Menu/Friends"), new Dropdown.OptionData("Menu/SinglePlayer"), new Dropdown.OptionData("Menu/Everyone") });
        friends.onValueChanged.AddPersistentListener(newGame, nameof(NewGameBox.OnAllowFriendsToggle));
        TabGroup modes = Add<TabGroup>(box, "GameModes");
        foreach (GameMode mode in Enum.GetValues<GameMode>())
        {
            Tab<TabButtonGameMode>(modes, mode.ToString()).Set("buttonGameMode", mode);
        }
        newGame.Set("inputfield_GameName", Add<InputField>(box, "GameName"))
            .Set("authSettingDropdown", friends)
            .Set("toggle_FriendlyFire", Add<Toggle>(box, "FriendlyFire"))
            .Set("createGameButton", Button(box, "CreateGame", newGame, nameof(NewGameBox.Button_CreateNewGame)))
            .Set("text_nameFeedback", Add<Text>(box, "NameFeedback"))
            .Set("inputfield_Password", Add<InputField>(box, "Password"))
            .Set("tabGroup", modes);
        Button(box, "Close", newGame, nameof(NewGameBox.Button_Close));

        CharacterBox character = Box<CharacterBox>(canvas.transform, "CharacterBox");
        TabGroup models = Add<TabGroup>(character.transform, "Models");
        for (int i = 0; i < 2; i++)
        {
            Button(Tab<TabButton>(models, "Model" + i).transform, "Select", character, nameof(CharacterBox.SelectCharacter), i);
        }
        character.Set("nameInputfield", Add<InputField>(character.transform, "Name")).Set("tabGroup", models);

        ExitGameBox exit = Box<ExitGameBox>(canvas.transform, "ExitGameBox");
        Button(exit.transform, "ExitYes", exit, nameof(ExitGameBox.Button_ExitYes));
        Button(exit.transform, "ExitNo", exit, nameof(ExitGameBox.Button_ExitNo));

        menu.joinGameBox = JoinGameBoxPart(canvas.transform, network);
        menu.Set("characterBox", character).Set("versionText", Add<Text>(canvas.transform, "Version"));
        foreach (MenuBox shown in new MenuBox[] { newGame, LoadGameBoxPart(canvas.transform, friends.options), menu.joinGameBox, character, Box<CreditsBox>(canvas.transform, "CreditsBox"), exit })
        {
            Button(canvas.transform, shown.name.Replace("Box", ""), menu, nameof(StartMenuScreen.ShowBox), shown);
        }
        Button(canvas.transform, "Options", menu, nameof(StartMenuScreen.ToggleOptionsMenu));

        ClosedBetaWindowPart(canvas.transform);

        static T Tab<T>(TabGroup group, string name) where T : TabButton => Add<T>(group.transform, name).Set("selectedObjects", new GameObject[0]);
    }

    /// <summary>The saved games: loading one, deleting one or one of its saved versions.</summary>
    private static LoadGameBox LoadGameBoxPart(Transform canvas, List<Dropdown.OptionData> authOptions)
    {
        LoadGameBox load = Box<LoadGameBox>(canvas, "LoadGameBox");
        Transform box = load.transform;
        LoadGame_Selection game = Selection<LoadGame_Selection>("LoadGameSelection");
        game.text_GameName = Add<Text>(game.transform, "GameName");
        Dropdown auth = Add<Dropdown>(box, "LoadAuthSetting");
        auth.options.AddRange(authOptions);
        DeleteGameBox deleteGame = Box<DeleteGameBox>(canvas, "DeleteGameBox");
        deleteGame.Set("loadGameBox", load).Set("text_title", Add<Text>(deleteGame.transform, "Title"));
        Button(deleteGame.transform, "YesDelete", deleteGame, nameof(DeleteGameBox.YesButton));
        Button(deleteGame.transform, "NoDelete", deleteGame, nameof(DeleteGameBox.NoButton));
        LoadGameVersionControlBox versions = Box<LoadGameVersionControlBox>(canvas, "VersionBox");
        DeleteGameVersionBox deleteVersion = Box<DeleteGameVersionBox>(canvas, "DeleteVersionBox");
        deleteVersion.Set("loadGameVersionBox", versions).Set("text_title", Add<Text>(deleteVersion.transform, "Title"));
        Button(deleteVersion.transform, "YesDeleteVersion", deleteVersion, nameof(DeleteGameVersionBox.YesButton));
        Button(deleteVersion.transform, "NoDeleteVersion", deleteVersion, nameof(DeleteGameVersionBox.NoButton));
        versions.Set("loadGameBox", load).Set("versionSelectionPrefab", Selection<LoadGame_VersionSelection>("LoadGameVersionSelection"))
            .Set("versionSelectionParent", Child(versions.transform, "Versions").transform)
            .Set("deleteVersionButton", Button(versions.transform, "DeleteVersion", deleteVersion, nameof(MenuBox.Open)));
        load.Set("gameSelectionPrefab", game).Set("gameSelectionParent", Child(box, "Games").transform)
            .Set("authSettingDropdown", auth).Set("inputfield_Password", Add<InputField>(box, "LoadPassword"))
            .Set("selectedGameButtons", new[]
            {
                Button(box, "LoadSelectedGame", load, nameof(LoadGameBox.Button_LoadGame)),
                Button(box, "DeleteGame", deleteGame, nameof(MenuBox.Open)),
                Button(box, "Versions", versions, nameof(MenuBox.Open)),
            });
        return load;
    }

    /// <summary>The closed-beta window, shown at the start: the NDA, then the beta key (which no key passes).</summary>
    private static void ClosedBetaWindowPart(Transform canvas)
    {
        ClosedBetaWindow beta = Add<ClosedBetaWindow>(canvas, "ClosedBetaWindow");
        beta.useSteamKeyValidityWindow = true;
        beta.steamKeyValidity = beta.gameObject.AddComponent<SteamKeyValidity>();
        beta.window_background = Child(beta.transform, "Background");
        beta.window_NDA = Child(beta.window_background.transform, "NDA");
        beta.ndaScrollbar = Add<Scrollbar>(beta.window_NDA.transform, "NDAScrollbar");
        beta.ndaScrollbar.value = 1f;
        beta.button_acceptNDA = Button(beta.window_NDA.transform, "AcceptNDA", beta, nameof(ClosedBetaWindow.Button_AcceptND));
        beta.window_steamKey = Child(beta.window_background.transform, "SteamKeyWindow");
        beta.window_steamKey.SetActive(false);
        beta.inputField_SteamKey = Add<InputField>(beta.window_steamKey.transform, "SteamKey");
        beta.errorText = Add<Text>(beta.window_steamKey.transform, "SteamKeyError");
        beta.button_acceptSteam = Button(beta.window_steamKey.transform, "AcceptSteamKey", beta, nameof(ClosedBetaWindow.Button_AcceptSteamKey));
    }

    private static T Box<T>(Transform parent, string name) where T : MenuBox
    {
        GameObject go = Child(parent, name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static T Selection<T>(string name) where T : MonoBehaviour
    {
        GameObject prefab = Engine.CreatePrefab(name);
        Text lastPlayed = Add<Text>(prefab.transform, "LastPlayed");
        GameObject selected = Child(prefab.transform, "Selected");
        return prefab.AddComponent<T>().Set("selectedGraphic", selected).Set("text_LastPlayed", lastPlayed);
    }

    /// <summary>The persistent options menu that both scenes hold (Settings keeps the first one across loads).</summary>
    public static void CreateSettings()
    {
        if (ComponentManager<Settings>.Value != null)
        {
            return;
        }
        GameObject go = new GameObject("Settings");
        Transform canvas = Child(go.transform, "OptionsCanvas").transform;
        canvas.gameObject.SetActive(false);

        ControlsSettingsBox controls = Add<ControlsSettingsBox>(canvas, "Controls");
        Transform box = controls.transform;
        controls.Set("sensitivitySlider", Range(box, "Sensitivity", 0.1f, 10f))
            .Set("sensitivityText", Add<Text>(box, "SensitivityValue"))
            .Set("mouseInvertYToggle", Add<Toggle>(box, "InvertMouseY"))
            .Set("toggleRunToggle", Add<Toggle>(box, "ToggleRun"));
        foreach ((string id, KeyCode main, KeyCode alt) in new[]
        {
            ("Walk", KeyCode.W, KeyCode.S), ("Strafe", KeyCode.D, KeyCode.A), ("Jump", KeyCode.Space, KeyCode.None),
            ("Sprint", KeyCode.LeftShift, KeyCode.None), ("Crouch", KeyCode.LeftControl, KeyCode.None),
            ("LeftControl", KeyCode.LeftControl, KeyCode.None), ("AutoRun", KeyCode.Equals, KeyCode.None),
            ("Interact", KeyCode.E, KeyCode.None), ("LMB", KeyCode.Mouse0, KeyCode.None), ("RMB", KeyCode.Mouse1, KeyCode.None),
            ("Cancel", KeyCode.Escape, KeyCode.None), ("Rotate", KeyCode.R, KeyCode.None), ("Drop", KeyCode.Q, KeyCode.None),
            ("Inventory", KeyCode.Tab, KeyCode.I), ("NoteBook", KeyCode.N, KeyCode.None), ("GameInfo", KeyCode.F1, KeyCode.None),
            ("ColorPick", KeyCode.Mouse2, KeyCode.None), ("PaintOneSide", KeyCode.LeftAlt, KeyCode.None),
            ("RenameAnimal", KeyCode.T, KeyCode.None),
        })
        {
            KeybindInterface key = Add<KeybindInterface>(box, "Keybind_" + id);
            key.Set("identifier", id).Set("mainKeyDefault", main).Set("altKeyDefault", alt)
                .Set("mainKey", KeyButton(key, "Main", nameof(KeybindInterface.StartAssignMainKey)))
                .Set("altKey", KeyButton(key, "Alt", nameof(KeybindInterface.StartAssignAltKey)));
        }
        Button(box, "ResetKeybinds", controls, nameof(ControlsSettingsBox.SetKeybindsToDefaultValue));

        AudioSettingsBox audio = Add<AudioSettingsBox>(canvas, "Audio");
        foreach (string volume in new[] { "master", "music", "ambience", "sfx", "ui" })
        {
            UISlider slider = Add<UISlider>(audio.transform, volume + "Volume");
            audio.Set(volume + "VolumeSlider", slider.Set("sliderComponent", slider.gameObject.AddComponent<Slider>()));
        }
        Dropdown musicRate = Add<Dropdown>(audio.transform, "MusicRate");
        musicRate.gameObject.AddComponent<LocalizeDropdownDravelin>().terms = new[] { "Off", "Rare", "Normal", "Often", "Always" };
        musicRate.onValueChanged.AddPersistentListener(audio, nameof(AudioSettingsBox.OnMusicRateDropdownChanged));
        audio.Set("musicRateDropdown", musicRate);

        GraphicsSettingsBox graphics = Add<GraphicsSettingsBox>(canvas, "Graphics");
        box = graphics.transform;
        graphics.Set("qualityDropdown", Options(box, "Quality"))
            .Set("waterQualityDropdown", Options(box, "WaterQuality", "Low", "Medium", "High"))
            .Set("resolutionDropdown", Options(box, "Resolution"))
            .Set("fullscreenDropdown", Options(box, "Fullscreen", "Windowed", "Fullscreen"))
            .Set("fpsDropdown", Options(box, "FPS", "30", "60", "120", "Unlimited"))
            .Set("textureQualityDropdown", Options(box, "TextureQuality", "Low", "Medium", "High"))
            .Set("reflectionDropdown", Options(box, "Reflections", "Off", "Low", "High"))
            .Set("vsyncToggle", Add<Toggle>(box, "VSync"))
            .Set("ambientOcclusionToggle", Add<Toggle>(box, "AmbientOcclusion"))
            .Set("antialiasingToggle", Add<Toggle>(box, "Antialiasing"))
            .Set("fovSlider", Range(box, "FOV", 40f, 90f));

        GeneralSettingsBox general = Add<GeneralSettingsBox>(canvas, "General");
        general.Set("motionSicknessToggle", Add<Toggle>(general.transform, "MotionSickness"))
            .Set("showNameTagToggle", Add<Toggle>(general.transform, "ShowNameTag"));

        TabGroup tabs = Add<TabGroup>(canvas, "OptionTabs");
        foreach (OptionsMenuBox tabBox in new OptionsMenuBox[] { controls, audio, graphics, general })
        {
            Add<TabButton>(tabs.transform, tabBox.name + "Tab").Set("selectedObjects", new[] { tabBox.gameObject });
        }

        Settings settings = go.AddComponent<Settings>().Set("controls", controls)
            .Set("graphicsBox", graphics)
            .Set("optionsCanvas", canvas.gameObject)
            .Set("panel", Add<RectTransform>(canvas, "Panel"))
            .Set("mainMenuPos", Add<RectTransform>(canvas, "MainMenuPos"))
            .Set("inGamePos", Add<RectTransform>(canvas, "InGamePos"));
        Button(canvas, "CloseOptions", settings, nameof(Settings.Close));

        static Slider Range(Transform parent, string name, float min, float max)
        {
            Slider slider = Add<Slider>(parent, name);
            slider.minValue = min;
            slider.maxValue = max;
            return slider;
        }

        static Dropdown Options(Transform parent, string name, params string[] options)
        {
            Dropdown dropdown = Add<Dropdown>(parent, name);
            dropdown.options.AddRange(Array.ConvertAll(options, o => new Dropdown.OptionData(o)));
            return dropdown;
        }

        static KeyConnection KeyButton(KeybindInterface key, string name, string method)
        {
            Button button = Button(key.transform, name, key, method);
            button.gameObject.AddComponent<EventTrigger>();
            return new KeyConnection { button = button, text = Add<Text>(button.transform, "Text") };
        }
    }

    private static Button Button(Transform parent, string name, UnityEngine.Object target, string method, object argument = null)
    {
        Button button = Add<Button>(parent, name);
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }
}
