using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameBox : MenuBox
{
    private static readonly RequestJoinAuthSetting[] authSettings = { RequestJoinAuthSetting.ALLOW_FRIENDS, RequestJoinAuthSetting.ALLOW_NONE, RequestJoinAuthSetting.ALLOW_ALL };

    [SerializeField][Header("Components")] private LoadGame_Selection gameSelectionPrefab;
    [SerializeField] private Transform gameSelectionParent;
    [SerializeField] private Dropdown authSettingDropdown;
    [SerializeField] private InputField inputfield_Password;
    [SerializeField] private Button[] selectedGameButtons;

    [HideInInspector] public LoadGame_Selection selectedGame;

    private readonly List<LoadGame_Selection> gameSelections = new List<LoadGame_Selection>();

    public override void Open()
    {
        base.Open();
        RefreshGames();
    }

    private void RefreshGames()
    {
        foreach (LoadGame_Selection selection in gameSelections)
        {
            Destroy(selection.gameObject);
        }
        gameSelections.Clear();

        if (Directory.Exists(SaveAndLoad.WorldPath))
        {
            foreach (string worldFolder in Directory.GetDirectories(SaveAndLoad.WorldPath).OrderByDescending(Directory.GetLastWriteTime))
            {
                LoadGame_Selection selection = Instantiate(gameSelectionPrefab, gameSelectionParent);
                selection.gameObject.SetActive(true);
                selection.Initialize(this, Path.GetFileName(worldFolder), Directory.GetLastWriteTime(worldFolder));
                gameSelections.Add(selection);
            }
        }

        SelectGame(gameSelections.FirstOrDefault());
    }

    public void SelectGame(LoadGame_Selection selection)
    {
        selectedGame = selection;

        foreach (LoadGame_Selection gameSelection in gameSelections)
        {
            gameSelection.SetSelected(gameSelection == selection);
        }

        foreach (Button button in selectedGameButtons)
        {
            button.interactable = selection != null;
        }
    }

    //Button OnClick
    public void Button_LoadGame()
    {
        GameManager.IsInNewGame = false;
        SaveAndLoad.CurrentGameFileName = selectedGame.WorldName;
        ComponentManager<Dravelin_Network>.Value.HostGame(authSettings[authSettingDropdown.value], inputfield_Password.text);
    }

    public void DeleteSave()
    {
        Directory.Delete(SaveAndLoad.WorldPath + selectedGame.WorldName, true);
        SelectGame(null);
    }
}
