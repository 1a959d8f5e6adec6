using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void BuildMainMenuScene()
    {
        CreateNetwork();
        CreateSettings();
        new GameObject("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = new GameObject("StartMenuCanvas", typeof(Canvas), typeof(GraphicRaycaster));
        StartMenuScreen menu = canvas.AddComponent<StartMenuScreen>();

        NewGameBox newGame = Box<NewGameBox>(canvas.transform, "NewGameBox");
        Transform box = newGame.transform;
        Dropdown friends = Ui<Dropdown>(box, "AuthSetting");
        friends.options.AddRange(new[] { new Dropdown.OptionData("Menu/Friends"), new Dropdown.OptionData("Menu/SinglePlayer"), new Dropdown.OptionData("Menu/Everyone") });
        friends.onValueChanged.AddPersistentListener(newGame, nameof(NewGameBox.OnAllowFriendsToggle));
        TabGroup modes = Ui<TabGroup>(box, "GameModes");
        foreach (GameMode mode in Enum.GetValues<GameMode>())
        {
            Tab<TabButtonGameMode>(modes, mode.ToString()).Set("buttonGameMode", mode);
        }
        newGame.Set("inputfield_GameName", Ui<InputField>(box, "GameName"))
            .Set("authSettingDropdown", friends)
            .Set("toggle_FriendlyFire", Ui<Toggle>(box, "FriendlyFire"))
            .Set("createGameButton", Button(box, "CreateGame", newGame, nameof(NewGameBox.Button_CreateNewGame)))
            .Set("text_nameFeedback", Ui<Text>(box, "NameFeedback"))
            .Set("inputfield_Password", Ui<InputField>(box, "Password"))
            .Set("tabGroup", modes);
        Button(box, "Close", newGame, nameof(NewGameBox.Button_Close));

        CharacterBox character = Box<CharacterBox>(canvas.transform, "CharacterBox");
        TabGroup models = Ui<TabGroup>(character.transform, "Models");
        Tab<TabButton>(models, "Model0");
        character.Set("nameInputfield", Ui<InputField>(character.transform, "Name")).Set("tabGroup", models);

        menu.joinGameBox = Box<JoinGameBox>(canvas.transform, "JoinGameBox");
        menu.Set("characterBox", character).Set("versionText", Ui<Text>(canvas.transform, "Version"));
        Button(canvas.transform, "NewGame", menu, nameof(StartMenuScreen.ShowBox), newGame);
        Button(canvas.transform, "Options", menu, nameof(StartMenuScreen.ToggleOptionsMenu));
        Button(canvas.transform, "Exit", menu, nameof(StartMenuScreen.ExitApplication));

        static T Ui<T>(Transform parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

        static T Box<T>(Transform parent, string name) where T : MenuBox
        {
            GameObject go = Child(parent, name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static T Tab<T>(TabGroup group, string name) where T : TabButton => Ui<T>(group.transform, name).Set("selectedObjects", new GameObject[0]);

        static Button Button(Transform parent, string name, UnityEngine.Object target, string method, object argument = null)
        {
            Button button = Ui<Button>(parent, name);
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }
    }

    /// <summary>The persistent options menu that both scenes hold (Settings keeps the first one across loads).</summary>
    public static void CreateSettings()
    {
        if (ComponentManager<Settings>.Value != null)
        {
            return;
        }
        GameObject go = new GameObject("Settings");
        GameObject canvas = Child(go.transform, "OptionsCanvas");
        canvas.SetActive(false);
        ControlsSettingsBox controls = Ui<ControlsSettingsBox>("Controls")
            .Set("sensitivitySlider", Ui<Slider>("Sensitivity"))
            .Set("sensitivityText", Ui<Text>("SensitivityValue"))
            .Set("mouseInvertYToggle", Ui<Toggle>("InvertMouseY"))
            .Set("toggleRunToggle", Ui<Toggle>("ToggleRun"));
        go.AddComponent<Settings>().Set("controls", controls)
            .Set("optionsCanvas", canvas)
            .Set("panel", Ui<RectTransform>("Panel"))
            .Set("mainMenuPos", Ui<RectTransform>("MainMenuPos"))
            .Set("inGamePos", Ui<RectTransform>("InGamePos"));

        T Ui<T>(string name) where T : Component => Child(canvas.transform, name).AddComponent<T>();
    }
}
