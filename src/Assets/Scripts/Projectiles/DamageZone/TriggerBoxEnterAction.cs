/*
 * Raises OnTriggerAction with the entering collider, but only when that collider's layer is
 * included in triggeredLayer.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class TriggerBoxEnterAction : TriggerBoxAction
{
    public void OnTriggerEnter(Collider other)
    {
        if (IsCollisionOnCorrectLayer(other))
        {
            SendOnTriggerAction(other);
        }
    }
}
