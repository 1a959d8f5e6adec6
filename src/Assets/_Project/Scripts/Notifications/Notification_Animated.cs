/*
 * Shows by setting the animator's Show bool and schedules Hide after timeOnScreen seconds; Hide
 * clears active, so the manager can start the next queued notification.
 */
using UnityEngine;

public class Notification_Animated : Notification
{
    [SerializeField] private float timeOnScreen = 1f;

    [SerializeField] private Animator animator;

    public override void Show()
    {
        base.Show();

        animator.SetBool("Show", true);

        Invoke("Hide", timeOnScreen);
    }

    public override void Hide()
    {
        base.Hide();
        animator.SetBool("Show", false);
    }
}
