/*
 * Base for menu panels, where being open just means the GameObject is active in the hierarchy;
 * Update closes the box on Escape unless a key is being assigned, and subclasses can override Open
 * and Close.
 */
using UnityEngine;

public class MenuBox : MonoBehaviour
{
    public virtual bool IsOpen { get { return gameObject.activeInHierarchy; } }

    public virtual void SettingStart() { }
    public virtual void SettingsUpdate() { }

    public virtual void Update()
    {
        if (!KeybindInterface.AssigningKey && Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public virtual void Toggle()
    {
        if (gameObject.activeInHierarchy) { Close(); }
        else { Open(); }
    }
}
