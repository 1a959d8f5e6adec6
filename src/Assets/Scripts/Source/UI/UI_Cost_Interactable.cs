using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_Cost_Interactable : UI_Cost, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Action<UI_Cost_Interactable> OnPointerEnter; // Listen for the Cost UI hover enter
    public Action<UI_Cost_Interactable> OnPointerExit;  // Listen for the Cost UI hover exit
    public Action<UI_Cost_Interactable> OnPointerClick; // Listen for the Cost UI click

    [SerializeField] private GameObject hoverImage;

    /// <summary>
    /// These are explicit interface implementations, so the public Action fields with the same
    /// names remain usable as callbacks.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        if (hoverImage != null)
        {
            hoverImage.SetActiveSafe(true);
        }

        // The hover image toggles even with no listener. Listeners receive this component.
        OnPointerEnter?.Invoke(this);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if (hoverImage != null)
        {
            hoverImage.SetActiveSafe(false);
        }

        OnPointerExit?.Invoke(this);
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        OnPointerClick?.Invoke(this);
    }
}
