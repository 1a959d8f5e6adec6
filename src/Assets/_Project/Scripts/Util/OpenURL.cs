/*
 * Opens the configured url with the system handler when this UI element is clicked, and does
 * nothing while url is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OpenURL : MonoBehaviour, IPointerClickHandler
{
    public string url = string.Empty;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (url != string.Empty)
        {
            Application.OpenURL(url);
        }
    }
}
