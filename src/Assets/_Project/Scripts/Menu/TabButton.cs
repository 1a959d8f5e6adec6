using UnityEngine;
using UnityEngine.EventSystems;

public class TabButton : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject[] selectedObjects;

    public TabGroup TabGroup { get; set; }

    public void OnPointerClick(PointerEventData eventData)
    {
        TabGroup.SelectTab(this);
    }

    public virtual void OnSelected()
    {
        SetSelectedObjects(true);
    }

    public virtual void OnDeselected()
    {
        SetSelectedObjects(false);
    }

    private void SetSelectedObjects(bool value)
    {
        foreach (GameObject obj in selectedObjects)
        {
            obj.SetActiveSafe(value);
        }
    }
}
