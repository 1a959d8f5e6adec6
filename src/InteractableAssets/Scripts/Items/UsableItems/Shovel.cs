/*
 * Shovel with two uses. DigDown and DigThrow excavate the nearest treasure point, while
 * channelling on a tagged diggable pickup ends in OnShovelDone picking it up. closestTreasurePoint
 * is set by DigDown and cleared by DigThrow. currentTarget is set or cleared by ChannelItem and
 * read by the dig and finish handlers. DigDown, DigThrow and OnShovelDone act only for the local
 * player.
 */
using UnityEngine;

public class Shovel : UseableItem
{
	[SerializeField]
	private float useRange = 4f;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventRef_DigDown = string.Empty;

	[SerializeField]
	[FMODUnity.EventRef]
	private string eventRef_DigThrow = string.Empty;

	[SerializeField]
	private ParticleSystem dirtParticles;

	public GameObject shovelHead;

	public LayerMask diggableLayer;

	public string diggableTag;

	private PickupItem currentTarget;

	private PoolManager poolManager;

	private TreasurePointManager treasurePointManager;

	private TreasurePoint closestTreasurePoint;

	private SoundManager soundManager;

	/// <summary>
	/// Subscribes OnShovelDone to channel completion; OnDestroy removes the handler.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		soundManager = ComponentManager<SoundManager>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
		poolManager = ComponentManager<PoolManager>.Value;
		treasurePointManager = ComponentManager<TreasurePointManager>.Value;
		base.OnChannelFinished += OnShovelDone;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		base.OnChannelFinished -= OnShovelDone;
	}

	/// <summary>
	/// Digs only when a treasure point lies within 3 units of the feet (searched within 5) and the
	/// cursor hits an obstruction in range. The first dig moves the chest to the hit point. The dig
	/// that reaches excevationCount costs one durability: with a count of 3, that is the dig at
	/// progress 2.
	/// </summary>
	public void DigDown()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return;
		}
		float distance;
		closestTreasurePoint = treasurePointManager.GetClosestTreasurePointTo(playerNetwork.FeetPosition, 5f, unExcavatedOnly: false, requiresAmmo: false, out distance);
		RaycastHit hitInfo;
		if (closestTreasurePoint != null && distance < 3f && Helper.HitAtCursor(out hitInfo, useRange, LayerMasks.MASK_Obstruction))
		{
			soundManager.PlayOneShotNetworked(eventRef_DigDown, shovelHead.transform.position);
			if (closestTreasurePoint.currentExcevationProgress == 0)
			{
				closestTreasurePoint.SendNetworkMoveChest(hitInfo.point, hitInfo.normal);
			}
			if (closestTreasurePoint.currentExcevationProgress + 1 >= closestTreasurePoint.excevationCount)
			{
				playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
			}
			if (closestTreasurePoint.IsBuried)
			{
				closestTreasurePoint.SendNetworkProgressExcevation(1);
			}
		}
		// While channelling on a pickup, each dig plays dirt and sound at the target.
		if (!(currentTarget == null))
		{
			if (isChanellingItem)
			{
				PlayDirtParticles(currentTarget.transform.position, Quaternion.LookRotation(currentTarget.transform.up));
				soundManager.PlayOneShotNetworked(eventRef_DigDown, shovelHead.transform.position);
			}
		}
	}

	public void DigThrow()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return;
		}
		// The throw sound for treasure digging plays only after DigDown found a point, and the
		// point is cleared here.
		if (closestTreasurePoint != null)
		{
			closestTreasurePoint = null;
			soundManager.PlayOneShotNetworked(eventRef_DigThrow, shovelHead.transform.position);
		}
		if (!(currentTarget == null))
		{
			if (isChanellingItem)
			{
				PlayDirtParticles(currentTarget.transform.position, Quaternion.LookRotation(currentTarget.transform.up));
				soundManager.PlayOneShotNetworked(eventRef_DigThrow, shovelHead.transform.position);
			}
		}
	}

	/// <summary>
	/// A hit with the wrong tag returns false without resetting the channel; only a complete miss
	/// resets it and drops the target.
	/// </summary>
	public override bool ChannelItem()
	{
		if (Helper.HitAtCursor(out var hitInfo, useRange, diggableLayer))
		{
			if (hitInfo.collider != null && hitInfo.collider.CompareTag(diggableTag))
			{
				canvas.SetAimSprite(AimSprite.Default);
				playerNetwork.Animator.anim.SetBool("ItemHit", value: true);
				PickupItem pickupItem = hitInfo.transform.GetComponent<PickupItem>();
				currentTarget = pickupItem;
				base.ChannelItem();
				return true;
			}
		}
		else
		{
			base.ResetItemChannel();
			currentTarget = null;
		}
		return false;
	}

	public void ResetShovel()
	{
		if (playerNetwork != null)
		{
			playerNetwork.Animator.anim.SetBool("ItemHit", value: false);
			if (canvas != null)
			{
				canvas.SetAimSprite(AimSprite.Default);
			}
		}
	}

	/// <summary>
	/// Runs when a channel finishes: the local player force-picks up the target and loses one
	/// durability.
	/// </summary>
	public void OnShovelDone()
	{
		if (playerNetwork.IsLocalPlayer)
		{
			PlayDirtParticles(currentTarget.transform.position, Quaternion.LookRotation(currentTarget.transform.up));
			playerNetwork.PickupScript.PickupItem(currentTarget, forcePickup: true);
			playerNetwork.Inventory.RemoveDurabillityFromHotSlot(1);
		}
	}

	protected override void OnToolDeSelect()
	{
		base.OnToolDeSelect();
		ResetShovel();
	}

	/// <summary>
	/// Resetting the channel also clears the hit animation and the aim sprite.
	/// </summary>
	protected override void ResetItemChannel()
	{
		base.ResetItemChannel();
		ResetShovel();
	}

	private void PlayDirtParticles(Vector3 position, Quaternion rotation)
	{
		if (!(dirtParticles == null))
		{
			dirtParticles.transform.position = position;
			dirtParticles.transform.rotation = rotation;
			dirtParticles.Play(withChildren: true);
		}
	}
}
