/*
 * Net tool driven by the swing animation event. Every copy plays the swing sound, but only the
 * local player raycasts for a tagged capture target, deals heavy damage to the animal behind it
 * through the host network and adds the pickup to its inventory.
 */
using FMODUnity;
using UnityEngine;

public class SweepNet : UsableTool
{
	public float useRange;

	public LayerMask captureLayer;

	public string captureTag;

	[SerializeField]
	[EventRef]
	private string eventRef_netSwing;

	[SerializeField]
	[EventRef]
	private string eventRef_netCapture = string.Empty;

	private PickupItem currentPickupTarget;

	/// <summary>
	/// Subscribes to the player's animation events; OnDestroy unsubscribes.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		if (playerNetwork != null)
		{
			playerNetwork.Animator.OnAnimationEvent += OnAnimationEvent;
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (playerNetwork != null)
		{
			playerNetwork.Animator.OnAnimationEvent -= OnAnimationEvent;
		}
	}

	private void OnAnimationEvent(string parameter)
	{
		if (parameter.Equals("AnimationSweep"))
		{
			RuntimeManager.PlayOneShotAttached(eventRef_netSwing, base.gameObject);
			if (!(playerNetwork != null) || !playerNetwork.IsLocalPlayer || !Helper.HitAtCursor(out var hitInfo, useRange, captureLayer) || !(hitInfo.collider != null) || !hitInfo.collider.CompareTag(captureTag))
			{
				return;
			}
			PickupItem pickupItem = hitInfo.transform.GetComponent<PickupItem>();
			currentPickupTarget = pickupItem;
			if (AttemptCaptureWithNet(hitInfo.collider))
			{
				playerNetwork.PickupScript.AddItemToInventory(pickupItem);
				PlaySuccessfullCaptureSound();
				// Durability drops only on a successful capture.
				playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
			}
		}
	}

	/// <summary>
	/// Succeeds only for a collider under an animal whose network behaviour exists and isn't
	/// already killed; 99999 damage is then sent through the host network.
	/// </summary>
	private bool AttemptCaptureWithNet(Collider hit)
	{
		if (hit == null)
		{
			return false;
		}
		AI_StateMachine_Animal animal = hit.GetComponentInParent<AI_StateMachine_Animal>();
		if (animal != null)
		{
			AI_NetworkBehaviour networkBehaviour = animal.networkBehaviour;
			if (networkBehaviour != null)
			{
				if (!networkBehaviour.IsKilled)
				{
					playerNetwork.Network.hostNetwork.DamageEntity(networkBehaviour.networkEntity, networkBehaviour.transform, 99999f, Vector3.zero, Vector3.zero, EntityType.Player);
					return true;
				}
				return false;
			}
			Debug.Log("networkig behaviour is null on", animal.gameObject);
			return false;
		}
		return false;
	}

	private void PlaySuccessfullCaptureSound()
	{
		RuntimeManager.PlayOneShotAttachedSafe(eventRef_netCapture, base.gameObject);
	}
}
