/*
 * A consumable that acts once the player has held use long enough to finish a channel. It then
 * adds a buff, passes the consumed item to the player's stats, plays a sound and removes one of
 * that item from the inventory. Start subscribes TriggerEffect to the base channel event, and
 * OnDestroy removes it.
 */
using UnityEngine;
using FMODUnity;

public class Item_ApplyBuff : UseableItem
{
    [FMODUnity.EventRef]
    [SerializeField]
    private string eventRef_applyBuff = string.Empty;

    public SO_Buff buffEffect;

    [SerializeField]
    private Item_Base itemToConsume;

    // Custom Methods & Base Overrides==============================

    protected override void Start()
    {
        base.Start();

        OnChannelFinished += TriggerEffect;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        OnChannelFinished -= TriggerEffect;
    }

    protected override void HandleChannelDelay()
    {
        base.HandleChannelDelay();
    }

    private void TriggerEffect()
    {
        // The animation, buff, stat change and inventory removal run only on the local player's
        // copy; the sound plays on every copy whose channel finishes.
        if (playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger);
            playerNetwork.Stats.buffManager.AddBuff(buffEffect);
            playerNetwork.Stats.Consume(itemToConsume);
        }

        if (eventRef_applyBuff.IsValid())
            RuntimeManager.PlayOneShot(eventRef_applyBuff, transform.position);

        if (playerNetwork.IsLocalPlayer)
            playerNetwork.Inventory.RemoveItem(itemToConsume.UniqueName, 1);
    }
}
