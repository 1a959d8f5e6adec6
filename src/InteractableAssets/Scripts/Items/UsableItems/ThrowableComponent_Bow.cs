/*
 * Bow throwable that drives the bow's own animator and sounds. The local player sets ItemHit from
 * its charge each frame, and remote copies mirror the synced ItemHit flag and hit trigger from
 * network updates.
 */
using FMODUnity;
using UnityEngine;

public class ThrowableComponent_Bow : ThrowableComponent
{
	[SerializeField]
	private Animator bowAnimator;

	[SerializeField]
	private StudioEventEmitter emitter_drawBow;

	[SerializeField]
	private StudioEventEmitter emitter_fireBow;

	/// <summary>
	/// Only non-local copies listen for network properties.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (!playerNetwork.IsLocalPlayer)
		{
			playerNetwork.Animator.Action_OnDeSerializeNetworkProperties += OnNetworkProperties;
		}
	}

	/// <summary>
	/// The draw sound plays only when ItemHit changes from false to true. The bow trigger fires
	/// once however many times ItemHitTrigger appears in the list.
	/// </summary>
	private void OnNetworkProperties(Message_Player_Update msg)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!playerNetwork.IsLocalPlayer)
		{
			bool wasItemHit = bowAnimator.GetBool("ItemHit");
			bowAnimator.SetBool("ItemHit", msg.Anim_ItemHit);
			playerNetwork.Animator.anim.SetBool("ItemHit", msg.Anim_ItemHit);
			if (!wasItemHit && msg.Anim_ItemHit && !emitter_drawBow.IsPlaying())
			{
				emitter_drawBow.Play();
			}
			for (int i = 0; i < msg.anim_triggers.Length; i++)
			{
				if (msg.anim_triggers[i] == "ItemHitTrigger")
				{
					bowAnimator.SetTrigger("ItemHitTrigger");
					break;
				}
			}
		}
	}

	protected override void CallStartChargeEvent()
	{
		base.CallStartChargeEvent();
		emitter_drawBow.PlaySafe();
	}

	protected override void ReleaseButton()
	{
		base.ReleaseButton();
		bowAnimator.SetTrigger("ItemHitTrigger");
		playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger, value: false);
		emitter_fireBow.Play();
	}

	protected override void CallThrowEvent(Vector3 position, Vector3 force)
	{
		base.CallThrowEvent(position, force);
		// Only the local player loses durability per shot.
		if (playerNetwork.IsLocalPlayer)
		{
			playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
		}
	}

	protected override void HandleLocalClient()
	{
		base.HandleLocalClient();
		// ItemHit holds while any charge exists and throwing is allowed.
		bool itemHit = chargeMeter.ChargeNormal != 0f && canThrow;
		bowAnimator.SetBool("ItemHit", itemHit);
		playerNetwork.Animator.anim.SetBool("ItemHit", itemHit);
	}
}
