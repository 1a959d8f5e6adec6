/*
 * Base notification: Show and Hide only flip the active flag, which NotificationManager polls to
 * know when one has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    public string identifier;
    public bool active;

    public virtual void Show()
    {
        active = true;
    }

    public virtual void Hide()
    {
        active = false;
    }
}
