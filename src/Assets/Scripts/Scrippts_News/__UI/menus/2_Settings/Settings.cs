/*
 * Keeps one persistent options menu that loads settings from a Settings.rgd file in the player
 * folder, hands them to each child OptionsMenuBox, and writes them back when the menu closes.
 * Start runs SettingStart on every box and loads them, and Update calls SettingsUpdate on each box
 * every frame. Open reloads from disk before showing the menu. Close gathers each box's values
 * into the RGD_Settings object, saves it with BinaryFormatter and raises OnSettingsChanged. The
 * class also rewrites item names and descriptions when the localization changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class Settings : MenuBox, SceneEventInterface
{
    public ControlsSettingsBox controls;
    public GraphicsSettingsBox graphicsBox;



    [SerializeField] GameObject optionsCanvas;
    [SerializeField] RectTransform panel;
    [SerializeField] RectTransform mainMenuPos;
    [SerializeField] RectTransform inGamePos;

    #region Fields
    /// <summary>
    /// Read once when the type is first used and again in Start.
    /// </summary>
    public static int AppBuildID = Steamworks.SteamApps.GetAppBuildId();

    //subscribe to know when to force reapply for infinite health
    public static Action OnSettingsChanged;

    /// <summary>
    /// Static, so it survives scene loads and marks that a Settings object already exists.
    /// </summary>
    private static bool initialized;

    public static string VersionNumberText => $"Update {Application.version} ({Settings.AppBuildID})";

    private OptionsMenuBox[] optionMenuboxes;
    private string path;
    private RGD_Settings settings;
    #endregion

    #region Properties 
    public override bool IsOpen => optionsCanvas.activeInHierarchy;
    /// <summary>
    /// Loads lazily on first access; before Start has set path, File.Exists gets null and returns
    /// false, so defaults are returned.
    /// </summary>
    public RGD_Settings Current
    {
        get
        {
            if (settings == null)
                settings = Load();
            return settings;
        }
    }


    public static bool HelperLogToEditor;
    [SerializeField] private bool helperLogToEditor;

    private void Awake()
    {
        // Any later instance destroys itself, leaving the first one registered.
        if (initialized)
        {
            Destroy(gameObject);
        }
        else
        {
            initialized = true;
            DontDestroyOnLoadManager.AddGameObject(gameObject);

            ComponentManager<Settings>.Value = this;

            optionMenuboxes = GetComponentsInChildren<OptionsMenuBox>(true);
            I2.Loc.LocalizationManager.OnLocalizeEvent += OnLocalize;


            helperLogToEditor = HelperLogToEditor;
        }

    }

    void Start()
    {
        path = SaveAndLoad.PlayerPath + "Settings.rgd";
        AppBuildID = Steamworks.SteamApps.GetAppBuildId();

        StartBoxes();
        LoadAllBoxes();
    }

    void CheckCommandLine()
    {
        var commands = System.Environment.GetCommandLineArgs();

        for (int i = 0; i < commands.Length; i++)
        {
            string command = commands[i];

            if (command == "-screen-fullscreen")
            {

            }
        }
    }

    #endregion

    public override void Update()
    {
        base.Update();

        for (int i = 0; i < optionMenuboxes.Length; i++)
        {
            OptionsMenuBox menu = optionMenuboxes[i];
            menu.SettingsUpdate();
        }
    }

    #region Set&Get
    void OnLocalize()
    {
        var items = ItemManager.GetAllItems();

        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i];
            var inventory = item.settings_Inventory;

            string term = Helper.GetTerm(inventory.LocalizationTerm);
            if (!string.IsNullOrEmpty(term))
            {
                // Terms hold the display name and description joined by '@': "Plank@Used to build"
                // sets DisplayName to "Plank" and Description to "Used to build". Text after a
                // second '@' is dropped, and a term without '@' leaves the item unchanged.
                if (term.Contains("@"))
                {
                    string[] arr = term.Split('@');

                    inventory.DisplayName = arr[0];
                    inventory.Description = arr[1];
                }
            }
        }
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.Change)
        {
            // Clearing every subscriber on a scene change drops handlers from the previous scene,
            // so listeners have to subscribe again in each scene.
            OnSettingsChanged = null;
        }
    }
    #endregion

    #region Player Functions

    public override void Open()
    {
        if (!optionsCanvas.activeInHierarchy)
        {
            optionsCanvas.SetActive(true);

            // The boxes are refilled from the file each time, so they show what was last saved.
            LoadAllBoxes();

            SetCorrectPosition();
        }

    }

    public override void Close()
    {
        if (optionsCanvas.activeInHierarchy)
        {
            optionsCanvas.SetActive(false);
            // Closing is the save point: every box's state is written out each time the canvas
            // hides.
            SaveAll();
        }


    }

    public override void Toggle()
    {
        if (optionsCanvas.activeInHierarchy)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public void ToggleMenuBox(MenuBox menubox)
    {
        menubox.Toggle();
    }
    #endregion

    #region Settings functions

    void StartBoxes()
    {
        for (int i = 0; i < optionMenuboxes.Length; i++)
        {
            OptionsMenuBox menu = optionMenuboxes[i];
            menu.SettingStart();
        }

    }

    void SetCorrectPosition()
    {
        if (Dravelin_Network.InMenuScene)
            panel.localPosition = mainMenuPos.localPosition;
        else
            panel.localPosition = inGamePos.localPosition;

    }

    #endregion

    #region Save & Load
    void SaveAll()
    {
        // Covers Close being reached while settings was never loaded.
        if (settings == null)
            settings = new RGD_Settings();

        for (int i = 0; i < optionMenuboxes.Length; i++)
        {
            OptionsMenuBox menu = optionMenuboxes[i];
            menu.Save(settings);
        }

        Save(settings);

        OnSettingsChanged?.Invoke();
    }

    public void Save(RGD_Settings settings)
    {
        var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        var stream = FileManager.CreateFile(path);

        // A null stream from FileManager is only logged, so the settings stay in memory but are
        // not written to disk.
        if (stream != null)
        {
            formatter.Serialize(stream, settings);
            stream.Close();
        }
        else
        {
            Debug.Log("Unable to save settings file");
        }

    }


    private void LoadAllBoxes()
    {
        // Load's return value is unused; the call fills the settings field that the boxes read.
        Load();

        for (int i = 0; i < optionMenuboxes.Length; i++)
        {
            OptionsMenuBox menu = optionMenuboxes[i];
            menu.Load(settings);
        }

    }

    public RGD_Settings Load()
    {
        if (System.IO.File.Exists(path))
        {
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            var stream = FileManager.OpenFile(path, System.IO.FileMode.Open);
            if (stream != null)
            {
                // Cleared first so a failed read falls back to new defaults below rather than
                // keeping the previous object.
                settings = null;

                try
                {
                    settings = (RGD_Settings)formatter.Deserialize(stream);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                    stream.Close();
                }

                stream.Close();
            }
            else
            {
                Helper.LogBuild("Unable to open settings file, does it have read&write permissions?");
            }
        }
        // When the file is absent, settings keeps its current value, and defaults are made only if
        // it is still null.
        if (settings == null)
            settings = new RGD_Settings();

        return settings;
    }
    #endregion
}
