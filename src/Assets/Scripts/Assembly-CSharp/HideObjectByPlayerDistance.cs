/*
 * Toggles a target object on a repeating timer: each time the timer fires and resets, the object
 * is set active only while the local player is within hideDistance of this object.
 */
using UnityEngine;

public class HideObjectByPlayerDistance : MonoBehaviour
{
    [SerializeField]
    private float hideDistance = 10f;

    [SerializeField]
    private TimerEventer checkPlayerDistanceTimer;

    [SerializeField]
    private GameObject objectToHide;

    private void Update()
    {
        if (checkPlayerDistanceTimer.DoUpdate(Time.deltaTime, shouldReset: true))
        {
            objectToHide.SetActiveSafe(Helper.LocalPlayerIsWithinDistance(base.transform.position, hideDistance));
        }
    }
}
