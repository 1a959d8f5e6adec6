/*
 * Runs the in-game pause menu: Escape opens it through CanvasHelper when no menu is active, and
 * closes it again once no sub-panel is showing. Opening refreshes the save, difficulty and host
 * texts and the unstuck panel, and stops time only in single player. The exit buttons record the
 * target scene in exitScene and show a confirmation panel. A yes answer either leaves at once or
 * shows the save panel, and the resume and leave buttons set Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour, LocalizeEventInterface
{
    public GameObject pausePanel;
    public GameObject yesNoPanel;
    public GameObject yesNoPanelUnstuck;
    public GameObject savePanel;
    public GameObject buttonHolderPanel;

    public GameObject unstuckPanel;

    [SerializeField] private Button button_save = null;
    [SerializeField] private Text text_save = null;

    [SerializeField] private Text text_gamemode = null;
    [SerializeField] private Text text_host = null;

    /// <summary>
    /// SaveGame disables the save button, and the button is enabled again each time the menu opens,
    /// so this means saved since the menu last opened.
    /// </summary>
    public bool HasSaved => !button_save.interactable; 

    private Dravelin_Network network;
    private CanvasHelper canvas;
    private Settings settings;
    private SaveAndLoad saveandload;

    SceneName exitScene;

    private void Awake()
    {
        ComponentManager<PauseMenu>.Value = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        pausePanel.SetActive(false);
        yesNoPanel.SetActive(false);
        yesNoPanelUnstuck.SetActive(false);
        savePanel.SetActive(false);

        saveandload = ComponentManager<SaveAndLoad>.Value;
        network = ComponentManager<Dravelin_Network>.Value;
        canvas = ComponentManager<CanvasHelper>.Value;
        settings = ComponentManager<Settings>.Value;

        // Only the host gets the save button.
        if (!Dravelin_Network.IsHost)
        {
            button_save.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Escape is ignored while PlayerItemManager reports busy.
        if (PlayerItemManager.IsBusy)
            return;

        // The CanvasHelper lookup is retried each frame until it exists, and the Escape press on
        // that frame is dropped.
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CanvasHelper.ActiveMenu == MenuType.None)
            {
                if (canvas.OpenMenuCloseOther(MenuType.PauseMenu))
                {
                    button_save.interactable = true;
                    text_save.text = Helper.GetTerm("Menu/SaveWorld");
                    text_gamemode.text = Helper.GetTerm("Difficulty") + ": " + Helper.GetTerm("Difficulty/" + GameManager.GameMode.ToString());
                    text_host.text = Helper.GetTerm("Menu/Host") + ": " + Steamworks.SteamFriends.GetFriendPersonaName(network.HostID);
                    HandleToggleUnstuckPanel();

                    if (Dravelin_Network.InSinglePlayerMode == true)
                    {
                        Time.timeScale = 0;
                    }
                }
            }
            else
            {
                // Escape closes the menu only when no confirmation, save or settings panel is
                // open, so it does not close the menu behind an open dialog.
                if (CanvasHelper.ActiveMenu == MenuType.PauseMenu && !yesNoPanel.activeInHierarchy && !yesNoPanelUnstuck.activeInHierarchy && !savePanel.activeInHierarchy && !settings.IsOpen)
                {
                    Time.timeScale = 1;
                    canvas.CloseMenu(MenuType.PauseMenu);
                }
            }
        }
    }

    public void OnLocalizeEvent()
    {
        text_save.text = Helper.GetTerm("Menu/SaveWorld");
        text_gamemode.text = Helper.GetTerm("Difficulty") + ": " + Helper.GetTerm("Difficulty/" + GameManager.GameMode.ToString());

        if (network != null) //already been applied before at some point.
            text_host.text = Helper.GetTerm("Menu/Host") + ": " + Steamworks.SteamFriends.GetFriendPersonaName(network.HostID);
    }

    public void ContinuePlaying()
    {
        canvas.CloseMenu(MenuType.PauseMenu);
        Time.timeScale = 1;
    }

    /// <summary>
    /// sendRemoteMessage is passed on to SaveAndLoad: the save button passes true, while
    /// Button_YesExit passes false.
    /// </summary>
    public void SaveGame(bool sendRemoteMessage)
    {
        button_save.interactable = false;
        text_save.text = Helper.GetTerm("Menu/WorldSaved");

        saveandload.SaveGame(sendRemoteMessage);

    }

    public void Button_SaveGame()
    {
        SaveGame(true);
    }

    public void OpenOptionMenu()
    {
        settings.Toggle();
    }

    public void ExitToMainMenuButton()
    {
        exitScene = SceneName.Lobby;
        yesNoPanel.gameObject.SetActive(true);
        buttonHolderPanel.gameObject.SetActive(false);
    }

    public void ExitApplicationButton()
    {
        exitScene = SceneName.Exit;
        yesNoPanel.gameObject.SetActive(true);
        buttonHolderPanel.gameObject.SetActive(false);
    }

    
    public void HandleToggleUnstuckPanel()
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        if(player != null)
        {
            Unstuck_Tracker tracker = player.UnstuckTracker;

            if(tracker != null)
            {
                unstuckPanel.SetActive( tracker.IsConsideredStuck );
            }
        }
    }

    public void UnstuckLocalPlayer()
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        // success turns false when either the local player or its tracker is missing, and only
        // that case is logged.
        bool success = true;

        if (player != null)
        {
            Unstuck_Tracker tracker = player.UnstuckTracker;

            if (tracker != null)
            {
                tracker.Unstuck();
                // Rechecks the tracker so the unstuck panel reflects its state after Unstuck.
                HandleToggleUnstuckPanel();
            }
            else
                success = false;
        }
        else
            success = false;

        if (!success)
            Debug.LogError( "failed in unstucking player... major error in unstuck " );
    }

    #region Buttons

    public void Button_Exit_WithSave()
    {
        Time.timeScale = 1;


        // Differs from Button_Exit_WithoutSave only in the last argument to LeaveGame. timeScale
        // is reset first so leaving a paused single-player game does not carry the frozen time
        // along.
        network.LeaveGame( DisconnectReason.SelfDisconnected , exitScene , true );
    }

    public void Button_Exit_WithoutSave()
    {
        //Exit without saving.
        Time.timeScale = 1;
        network.LeaveGame(DisconnectReason.SelfDisconnected, exitScene, false);
    }

    /// <summary>
    /// A client calls SaveGame(false), which disables the save button, so HasSaved is true and the
    /// client leaves at once. A host leaves at once only if it saved since opening the menu;
    /// otherwise the save panel replaces the confirmation.
    /// </summary>
    public void Button_YesExit()
    {
        if (Dravelin_Network.IsHost == false)
            SaveGame(false);

        if (HasSaved)
            Button_Exit_WithoutSave();
        else
        {
            savePanel.SetActive(true);
            yesNoPanel.SetActive(false);
        }
    }

    public void Button_NoExit()
    {
        CloseExitBox();
    }

    public void CloseExitBox()
    {
        yesNoPanel.SetActive(false);
        savePanel.SetActive(false);
        buttonHolderPanel.SetActive(true);
    }

    public void Button_Unstuck()
    {
        yesNoPanelUnstuck.SetActive(true);
        buttonHolderPanel.SetActiveSafe(false);
    }

    public void Button_YesUnstuck()
    {
        UnstuckLocalPlayer();
        Button_CloseUnstuck();
    }

    public void Button_NoUnstuck()
    {
        Button_CloseUnstuck();
    }
    public void Button_CloseUnstuck()
    {
        yesNoPanelUnstuck.SetActive(false);
        buttonHolderPanel.SetActiveSafe(true);
    }
    #endregion
}
