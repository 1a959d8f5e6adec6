/*
 * Confirmation dialog for deleting the version chosen in LoadGame_VersionSelection. Yes has the
 * version control box delete it, and either answer closes this box.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteGameVersionBox : MenuBox
{
    [SerializeField] private LoadGameVersionControlBox loadGameVersionBox;
    [SerializeField] private Text text_title;

    public override void Open()
    {
        base.Open();

        // The title reads the static selectedVersionSelection, so a version must be selected
        // before Open.
        text_title.text = $"{Helper.GetTerm("Menu/DeleteWorldButton")} {LoadGame_VersionSelection.selectedVersionSelection.text_LastPlayed.text} {Helper.GetTerm("Menu/Permanently")}?";
    }

    public void YesButton()
    {
        loadGameVersionBox.DeleteSelectedVersion();
        base.Close();
    }

    public void NoButton()
    {
        base.Close();
    }
}
