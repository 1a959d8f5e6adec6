using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LoadGame_Selection : MonoBehaviour, IPointerClickHandler
{
    public Text text_GameName;
    public Text text_LastPlayed;
    [SerializeField] private GameObject selectedGraphic;

    private LoadGameBox loadGameBox;

    public string WorldName => text_GameName.text;

    public void Initialize(LoadGameBox loadGameBox, string worldName, System.DateTime lastPlayed)
    {
        this.loadGameBox = loadGameBox;
        text_GameName.text = worldName;
        text_LastPlayed.text = lastPlayed.ToString("yyyy-MM-dd HH:mm");
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        loadGameBox.SelectGame(this);
    }

    public void SetSelected(bool selected)
    {
        selectedGraphic.SetActive(selected);
    }
}
