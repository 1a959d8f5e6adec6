/*
 * Implements hold-to-collect. While the ray stays on the object and Interact is held, progress
 * builds up, and each pickupTime seconds one tick takes itemsTakenPerTick items from the yield.
 * The host applies a tick itself and relays the message to the others; a client only sends the
 * message, and the receiver applies it in HandleNetworkMessageDeserialze. Releasing Interact,
 * losing the ray or running out of yield cancels the channel and resets progress. The last item
 * can instead go through the player's Pickup script, which picks up the object and any child
 * arrows.
 */
using Steamworks;
using UnityEngine;

[RequireComponent(typeof(YieldHandler))]
[RequireComponent(typeof(RaycastInteractable))]
public class PickupChanneling : MonoBehaviour, IRaycastable
{
	[SerializeField]
	private MonoBehaviour_ID_Network networkBehaviourID;

	/// <summary>
	/// The range limits the inspector value to 1 to 5 items per tick.
	/// </summary>
	[Range(1f, 5f)]
	[SerializeField]
	private int itemsTakenPerTick = 1;

	/// <summary>
	/// Seconds of holding needed for each tick.
	/// </summary>
	public float pickupTime = 1f;

	[SerializeField]
	private bool forcePickupLastYield = true;

	public bool functionWithoutYield;

	public bool triggerHandAnimation = true;

	public PlayerAnimation playerAnimation = PlayerAnimation.None;

	public PickupItem pickupItem;

	[SerializeField]
	private Collider pickupCollider;

	[SerializeField]
	private bool collectLastYieldFromPickupScript;

	[Tooltip("Child arrows are searched under this, leave null for no arrow check")]
	[SerializeField]
	private Transform arrowParent;

	protected Network_Player player;

	private CanvasHelper canvasHelper;

	/// <summary>
	/// Item count when the channel started; used to scale the ring fill across the whole yield.
	/// </summary>
	private int channelStartItemCount = 0;

	private float currentChannelProgress = 0f;

	private float lastPickupTime = 0f;

	private bool isPickingUp = false;

	public YieldHandler YieldHandler => pickupItem.yieldHandler;

	public int ItemsRemaining
	{
		get
		{
			if (!(YieldHandler == null))
			{
				return YieldHandler.Yield.Count;
			}
			return 0;
		}
	}

	public bool HasYield => ItemsRemaining > 0 || functionWithoutYield;

	private void Awake()
	{
		if (!pickupCollider)
		{
			pickupCollider = GetComponent<Collider>();
		}
		if (!networkBehaviourID)
		{
			networkBehaviourID = GetComponentInParent<MonoBehaviour_ID_Network>();
		}
	}

	private void Start()
	{
		canvasHelper = ComponentManager<CanvasHelper>.Value;
		// The cached Network_Player acts as the local player for ticks started on this machine.
		player = ComponentManager<Network_Player>.Value;
	}

	public void OnRayEnter()
	{
	}

	/// <summary>
	/// Runs every frame while rayed. A press starts the channel and a release cancels it; while
	/// channeling, progress advances by frame time, or the channel cancels once the yield is empty.
	/// </summary>
	public void OnIsRayed()
	{
		if (MyInput.GetButtonDown("Interact"))
		{
			InitiateChannel();
		}
		else if (MyInput.GetButtonUp("Interact"))
		{
			CancelChannel();
		}
		if (!isPickingUp)
		{
			return;
		}
		if (HasYield)
		{
			ProgressChannel(Time.deltaTime);
		}
		else
		{
			CancelChannel();
		}
	}

	public void OnRayExit()
	{
		CancelChannel();
	}

	/// <summary>
	/// The local player collects the items. When one item or fewer remains, the method either
	/// collects it or, with collectLastYieldFromPickupScript, picks up the whole object and resets
	/// the ring. For example, with 2 per tick and 2 remaining, the first pass collects normally and
	/// the second takes the last-item path. Remote players' ticks only decrement the yield.
	/// </summary>
	public void RemoveYield(Network_Player player)
	{
		if (player.IsLocalPlayer)
		{
			for (int i = 0; i < itemsTakenPerTick; i++)
			{
				if (ItemsRemaining > 1)
				{
					YieldHandler.CollectYield(player);
					continue;
				}
				if (!collectLastYieldFromPickupScript)
				{
					YieldHandler.CollectYield(player);
				}
				else
				{
					RemoveLastObject(player, forcePickupLastYield);
				}
				UpdateUIChannelRing(0f);
			}
			return;
		}
		for (int j = 0; j < itemsTakenPerTick; j++)
		{
			YieldHandler.RemoveYield();
		}
	}

	public void RemoveLastObject(Network_Player player, bool forcePickup)
	{
		if (pickupItem == null)
		{
			Debug.Log("Add pickup item ref on", base.gameObject);
		}
		player.PickupScript.PickupItemByType(pickupItem, forcePickup);
		PickupChildArrows(player);
	}

	/// <summary>
	/// On the host, the tick is applied for the sender and true is returned only when yield
	/// remained. On other machines, the tick is applied unconditionally and false is returned.
	/// </summary>
	public bool HandleNetworkMessageDeserialze(Message_PickupChannel msg)
	{
		if (Dravelin_Network.IsHost)
		{
			if (HasYield)
			{
				TakeItemFromYield(player.Network.GetPlayerFromID(msg.SteamID));
				return true;
			}
			return false;
		}
		TakeItemFromYield(player.Network.GetPlayerFromID(msg.SteamID));
		return false;
	}

	public void RestoreYield(int toYieldAmount)
	{
		YieldHandler.RestoreYield(toYieldAmount);
	}

	public void SetPickupColliderState(bool state)
	{
		if ((bool)pickupCollider)
		{
			pickupCollider.enabled = state;
		}
	}

	protected virtual void InitiateChannel()
	{
		channelStartItemCount = ItemsRemaining;
		// Forcing 1 keeps the divisor in ProgressChannel nonzero for objects that work without
		// yield.
		if (channelStartItemCount == 0 && functionWithoutYield)
		{
			channelStartItemCount = 1;
		}
		currentChannelProgress = 0f;
		lastPickupTime = 0f;
		isPickingUp = true;
		if (player != null && playerAnimation != PlayerAnimation.None)
		{
			player.PlayerItemManager.HideItemInHand();
			player.Animator.SetAnimation(playerAnimation);
		}
	}

	protected virtual void ProgressChannel(float time)
	{
		currentChannelProgress += time;
		// The fill is progress divided by the time needed to drain the whole starting yield. For
		// example, pickupTime 1 with 6 items at 2 per tick gives 3 s, so 1.5 s shows 0.5.
		int num = Mathf.Clamp(itemsTakenPerTick, 0, channelStartItemCount);
		float num2 = currentChannelProgress / (pickupTime * ((float)channelStartItemCount / (float)num));
		HandleChannelProgress();
		if (num2 != 0f)
		{
			UpdateUIChannelRing(num2);
		}
	}

	protected virtual void CancelChannel()
	{
		isPickingUp = false;
		currentChannelProgress = 0f;
		lastPickupTime = 0f;
		UpdateUIChannelRing(currentChannelProgress);
		if ((bool)canvasHelper)
		{
			canvasHelper.ResetLoadAndAimCircleAnimationPulse();
		}
		// Reselecting the hotbar slot brings back the item that InitiateChannel hid.
		if (player != null && playerAnimation != PlayerAnimation.None)
		{
			player.Inventory.hotbar.ReselectCurrentSlot();
		}
	}

	private void HandleChannelProgress()
	{
		// At most one tick per frame. With pickupTime 1, a tick at 1.02 s sets the next one at
		// 2.02 s.
		if (currentChannelProgress - lastPickupTime >= pickupTime)
		{
			lastPickupTime = currentChannelProgress;
			TakeItemNetworked();
		}
	}

	private void TakeItemNetworked()
	{
		Message_PickupChannel msg = new Message_PickupChannel(Messages.PickupChannel, player.Network.NetworkIDManager, player.steamID, networkBehaviourID.ObjectIndex);
		if (Dravelin_Network.IsHost)
		{
			TakeItemFromYield(player);
			player.Network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			player.SendP2P(msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	/// <summary>
	/// For a remote player, this instance's progress and last tick time advance by pickupTime so
	/// their difference stays in step.
	/// </summary>
	private void TakeItemFromYield(Network_Player player)
	{
		RemoveYield(player);
		if (player.IsLocalPlayer)
		{
			if ((bool)canvasHelper)
			{
				canvasHelper.SetLoadCircleAnimationPulse();
				canvasHelper.SetAimCircleAnimationPulse();
			}
		}
		else
		{
			currentChannelProgress += pickupTime;
			lastPickupTime += pickupTime;
		}
		if (triggerHandAnimation)
		{
			player.Animator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
		}
	}

	private void AddItemToInventory()
	{
		if (player != null && player.Inventory != null && YieldHandler != null)
		{
			YieldHandler.CollectYield(player);
		}
	}

	private void UpdateUIChannelRing(float normalizedFill)
	{
		if ((bool)canvasHelper)
		{
			canvasHelper.SetLoadCircle(normalizedFill);
		}
	}

	/// <summary>
	/// Local player only. Every Arrow under arrowParent is picked up with forcePickup through its
	/// networked pickup's PickupItem.
	/// </summary>
	private void PickupChildArrows(Network_Player player)
	{
		if ((bool)arrowParent && player != null && player.IsLocalPlayer)
		{
			Arrow[] componentsInChildren = arrowParent.GetComponentsInChildren<Arrow>();
			if (componentsInChildren == null)
			{
				return;
			}
			Arrow[] array = componentsInChildren;
			foreach (Arrow arrow in array)
			{
				if (!(arrow == null))
				{
					player.PickupScript.PickupItem(arrow.pickupItem.PickupItem, forcePickup: true);
				}
			}
		}
	}
}
