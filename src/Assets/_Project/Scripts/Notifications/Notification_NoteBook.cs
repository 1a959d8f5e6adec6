/*
 * Notebook notification that keeps the plain animated show-and-hide behaviour unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification_NoteBook : Notification_Animated
{
}
