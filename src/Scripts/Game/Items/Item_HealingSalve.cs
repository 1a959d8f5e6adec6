/*
 * A healing consumable: when the use channel completes, it adds a heal-over-time buff, plays a
 * sound and removes one salve from the inventory. Unlike Item_ApplyBuff, it does not call
 * Stats.Consume.
 */
using UnityEngine;
using FMODUnity;

public class Item_HealingSalve : UseableItem
{
    [SerializeField]
    [FMODUnity.EventRef]
    private string eventRef_applySalve = string.Empty;

    public SO_Buff_DOT healEffect;

    [SerializeField]
    private Item_Base healingItemToConsume;
    
    // Custom Methods & Base Overrides==============================

    protected override void Start()
    {
        base.Start();

        OnChannelFinished += TriggerHeal;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        OnChannelFinished -= TriggerHeal;
    }

    protected override void HandleChannelDelay()
    {
        base.HandleChannelDelay();
    }

    private void TriggerHeal()
    {
        // The animation, buff and inventory removal happen only for the local player; the sound
        // plays on every copy whose channel finishes.
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger);
            playerNetwork.Stats.buffManager.AddBuff(healEffect);
        }

        if (eventRef_applySalve.IsValid())
            RuntimeManager.PlayOneShot(eventRef_applySalve, transform.position);

        if (playerNetwork.IsLocalPlayer)
            playerNetwork.Inventory.RemoveItem(healingItemToConsume.UniqueName, 1);
    }
}
