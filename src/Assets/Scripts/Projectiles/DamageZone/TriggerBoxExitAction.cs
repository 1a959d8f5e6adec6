/*
 * Raises OnTriggerAction with the leaving collider, but only when that collider's layer is
 * included in triggeredLayer.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerBoxExitAction : TriggerBoxAction
{
    public void OnTriggerExit(Collider other)
    {
        if (IsCollisionOnCorrectLayer(other))
        {
            SendOnTriggerAction(other);
        }
    }
}
