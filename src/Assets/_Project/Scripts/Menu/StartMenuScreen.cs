/*
 * Main menu root. It caches every MenuBox under it, inactive ones included, and keeps only one box
 * or the options Settings open at a time. Each frame it disables UI raycasts while a scene loads
 * and zeroes the Y angle of the rotation transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenuScreen : MonoBehaviour
{
    public JoinGameBox joinGameBox;
    [SerializeField] CharacterBox characterBox;
    [SerializeField] Text versionText;
    [SerializeField] Transform rotationTransform;

    private MenuBox[] menuBoxes;
    private Settings settings;

    private GraphicRaycaster graphicRaycaster;

    void Start()
    {
        graphicRaycaster = GetComponent<GraphicRaycaster>();

        settings = ComponentManager<Settings>.Value;
        menuBoxes = GetComponentsInChildren<MenuBox>(true);
        versionText.text = Settings.VersionNumberText;

        // Opening and then immediately closing the character box runs its Open once while leaving
        // it hidden.
        characterBox.Open();
        characterBox.Close();
    }

    private void Update()
    {
        if (graphicRaycaster != null)
            graphicRaycaster.enabled = !LoadSceneManager.IsLoadingScene;

        if (rotationTransform != null)
        {
            Vector3 temp = rotationTransform.localEulerAngles;
            temp.y = 0f;
            rotationTransform.localEulerAngles = temp;
        }
    }

    //Button OnClick
    public void ExitApplication()
    {
        Application.Quit();
    }

    public void ShowBox(MenuBox box)
    {
        // Other boxes are hidden only when this box is not already showing, so reopening an open
        // box leaves the rest alone.
        if (!box.gameObject.activeInHierarchy)
        {
            HideAllBoxes();
        }

        box.Open();
    }

    public void ToggleGameObject(GameObject obj)
    {
        obj.SetActive(!obj.activeInHierarchy);
    }

    public void ToggleOptionsMenu()
    {
        HideAllBoxes();

        settings.Toggle();
    }

    private void HideAllBoxes()
    {
        foreach (MenuBox box in menuBoxes)
        {
            if (box.IsOpen) { box.Close(); }
        }

        if (settings.IsOpen) { settings.Close(); }
    }
}
