using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadGameVersionControlBox : MenuBox
{
    [SerializeField][Header("Components")] private LoadGameBox loadGameBox;
    [SerializeField] private LoadGame_VersionSelection versionSelectionPrefab;
    [SerializeField] private Transform versionSelectionParent;
    [SerializeField] private Button deleteVersionButton;

    private readonly List<LoadGame_VersionSelection> versionSelections = new List<LoadGame_VersionSelection>();

    public override void Open()
    {
        base.Open();
        RefreshVersions();
    }

    private void RefreshVersions()
    {
        foreach (LoadGame_VersionSelection selection in versionSelections)
        {
            Destroy(selection.gameObject);
        }
        versionSelections.Clear();

        string worldFolder = SaveAndLoad.WorldPath + loadGameBox.selectedGame.WorldName;
        foreach (string versionFolder in Directory.GetDirectories(worldFolder).OrderByDescending(folder => folder, System.StringComparer.Ordinal))
        {
            LoadGame_VersionSelection selection = Instantiate(versionSelectionPrefab, versionSelectionParent);
            selection.gameObject.SetActive(true);
            selection.Initialize(this, versionFolder, Directory.GetLastWriteTime(versionFolder));
            versionSelections.Add(selection);
        }

        SelectVersion(versionSelections.FirstOrDefault());
    }

    public void SelectVersion(LoadGame_VersionSelection selection)
    {
        LoadGame_VersionSelection.selectedVersionSelection = selection;

        foreach (LoadGame_VersionSelection versionSelection in versionSelections)
        {
            versionSelection.SetSelected(versionSelection == selection);
        }

        deleteVersionButton.interactable = selection != null && versionSelections.Count > 1;
    }

    public void DeleteSelectedVersion()
    {
        Directory.Delete(LoadGame_VersionSelection.selectedVersionSelection.VersionPath, true);
        RefreshVersions();
    }
}
