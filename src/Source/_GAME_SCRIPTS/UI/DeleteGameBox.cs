/*
 * Confirmation dialog for deleting the save selected in LoadGameBox. It replaces the load box
 * while open and reopens it on either answer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteGameBox : MenuBox
{
    [SerializeField] private LoadGameBox loadGameBox;
    [SerializeField] private Text text_title;
    
    public override void Open()
    {
        base.Open();

        // The title uses the selected game's displayed name, so selectedGame must be set before
        // Open.
        text_title.text = $"{Helper.GetTerm("Menu/DeleteWorldButton")} {loadGameBox.selectedGame.text_GameName.text} {Helper.GetTerm("Menu/Permanently")}?";
        loadGameBox.Close();
    }

    public void YesButton()
    {
        loadGameBox.DeleteSave();
        loadGameBox.Open();
        this.Close();
    }

    public void NoButton()
    {
        loadGameBox.Open();
        this.Close();
    }
}
