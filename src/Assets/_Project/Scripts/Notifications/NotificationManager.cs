using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays queued notifications one at a time, in the order they were requested.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// The components that has the actual notification effect 
    /// </summary>
    [SerializeField] List<Notification> notifications = new List<Notification>();

    [SerializeField] Queue<Notification> notificationQue = new Queue<Notification>();
    private Notification currentNotification;

    private void Awake()
    {
        ComponentManager<NotificationManager>.Value = this;
    }

    // Update is called once per frame
    void Update()
    {
        // While the queue is empty, a finished notification stays current. It is released on the
        // first frame after something new is queued.
        if (notificationQue.Count == 0) return;


        //Test if a notification is currently running, otherwise get the next one
        if (currentNotification == null)
        {
            currentNotification = notificationQue.Dequeue();
            currentNotification.Show();
        }

        //Wait nontil the notification is done
        if(!currentNotification.active)
        {
            currentNotification = null;
        }
    }

    /// <summary>
    /// Returns false if couldn't find a notification with the identifier
    /// </summary>
    public Notification ShowNotification(string identifier)
    {
        // With no matching identifier, a warning is logged and nothing is queued.
        Notification foundNotification = notifications.Find(n => n.identifier == identifier);

        if(foundNotification == null)
        {
            Debug.LogWarning("Can't find notification with identifier " + identifier);
            return null;
        }

        // The same component can be queued several times. Subclasses that read an info queue need
        // one info entry per call.
        notificationQue.Enqueue(foundNotification);

        return foundNotification;
    }
}
