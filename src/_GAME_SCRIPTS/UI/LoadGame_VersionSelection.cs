using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadGame_VersionSelection : MonoBehaviour, IPointerClickHandler
{
    public static LoadGame_VersionSelection selectedVersionSelection;

    public Text text_LastPlayed;
    [SerializeField] private GameObject selectedGraphic;

    private LoadGameVersionControlBox versionControlBox;

    public string VersionPath { get; private set; }

    public void Initialize(LoadGameVersionControlBox versionControlBox, string versionPath, System.DateTime lastPlayed)
    {
        this.versionControlBox = versionControlBox;
        VersionPath = versionPath;
        text_LastPlayed.text = lastPlayed.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        versionControlBox.SelectVersion(this);
    }

    public void SetSelected(bool selected)
    {
        selectedGraphic.SetActive(selected);
    }
}
