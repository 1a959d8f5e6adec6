/*
 * Sizes one chat row. SetText assigns the message and calls SetHeight 0.1 seconds later. SetHeight
 * narrows the text area to the row width minus the image, the username and a 20-unit margin, and
 * sets the row height from the rendered text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatMessagePanel : MonoBehaviour
{
    public TextMeshProUGUI chatText;
    public Text usernameText;
    public Image uiImage;

    private RectTransform chatRect;
    private RectTransform usernameRect;
    private RectTransform imageRect;
    private RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
        imageRect = uiImage.GetComponent<RectTransform>();
        usernameRect = usernameText.GetComponent<RectTransform>();
        chatRect = chatText.GetComponent<RectTransform>();
    }

    public void SetText(string text)
    {
        chatText.text = text;
        // The delay lets the text update before renderedHeight is read in SetHeight.
        Invoke("SetHeight", 0.1f);
    }

    void SetHeight()
    {
        chatRect.sizeDelta = new Vector2(rect.sizeDelta.x - imageRect.sizeDelta.x - usernameRect.sizeDelta.x - 20f, chatRect.sizeDelta.y);
        // The row height is the rendered height plus 10, never less than the image height: text 12
        // high with a 32-high image gives 22, which is raised to 32.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, Mathf.Clamp(chatText.renderedHeight + 10f, imageRect.sizeDelta.y, float.MaxValue));
    }
}
