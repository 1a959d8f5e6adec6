using UnityEngine;
using UnityEngine.UI;

public class DisplayTextManager : MonoBehaviour
{
    [SerializeField] private Text[] texts;
    [SerializeField] private Text[] keyTexts;

    private int[] priorities;

    private void Awake()
    {
        ComponentManager<DisplayTextManager>.Value = this;
        priorities = new int[texts.Length];
    }

    public void ShowText(string text, KeyCode key, int index = 0, int priority = 0, bool hideOtherTexts = false)
    {
        if (ShowText(text, index, hideOtherTexts, priority))
        {
            keyTexts[index].text = key.ToShortString();
            keyTexts[index].gameObject.SetActiveSafe(key != KeyCode.None);
        }
    }

    public bool ShowText(string text, int index = 0, bool hideOtherTexts = false, int priority = 0)
    {
        if (texts[index].gameObject.activeSelf && priority < priorities[index])
        {
            return false;
        }
        if (hideOtherTexts)
        {
            HideDisplayTexts();
        }
        priorities[index] = priority;
        texts[index].text = text;
        texts[index].gameObject.SetActiveSafe(true);
        keyTexts[index].gameObject.SetActiveSafe(false);
        return true;
    }

    public void HideDisplayTexts()
    {
        for (int i = 0; i < texts.Length; i++)
        {
            HideDisplayTexts(i);
        }
    }

    public void HideDisplayTexts(int index)
    {
        priorities[index] = 0;
        texts[index].gameObject.SetActiveSafe(false);
        keyTexts[index].gameObject.SetActiveSafe(false);
    }
}
