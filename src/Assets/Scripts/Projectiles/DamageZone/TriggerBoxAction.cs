using System;
using UnityEngine;

/// <summary>
/// Base for trigger relays that forward colliders on triggeredLayer to OnTriggerAction.
/// </summary>
public class TriggerBoxAction : MonoBehaviour
{
    /// <summary>
    /// The collider triggers the event, not the collider receiving trigger event!
    /// </summary>
    public Action<Collider> OnTriggerAction;
    public LayerMask triggeredLayer;

    protected void SendOnTriggerAction (Collider other)
    {
        OnTriggerAction?.Invoke(other);
    }

    protected bool IsCollisionOnCorrectLayer(Collider collision)
    {
        // This tests the layer's bit in the mask. Layer 8 is bit 256, which must be set in
        // triggeredLayer.
        if((triggeredLayer & 1 << collision.gameObject.layer) == 1 << collision.gameObject.layer)
        {
            return true;
        }
        return false;
    }
}
