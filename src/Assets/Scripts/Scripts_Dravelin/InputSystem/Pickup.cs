/*
 * Each frame, and only for the local player, this component casts for an interactable in front of
 * the player, sets the aim cursor from the hit object's tag, and shows a pickup prompt. On an
 * Interact press it hands the hovered PickupItem to a handler chosen by its pickupItemType. It
 * also remembers which IRaycastable components were hit on the previous frame, so each one gets
 * OnRayEnter once, OnIsRayed every frame while hit, and OnRayExit when it leaves; PickupChanneling
 * implements these callbacks. The handlers either ask PickupObjectManager to remove a networked
 * pickup, or add the yield straight to the inventory and return the object to the pool.
 */
using UnityEngine;

public class Pickup : MonoBehaviour, SceneEventInterface
{
	/// <summary>
	/// Static, so one value is shared by every Pickup instance. It is set while an interactable is
	/// under the ray, and cleared when the ray finds nothing or the area changes.
	/// </summary>
	public static bool isHoveringOverPickup = false;

	public LayerMask pickupMask;

	private PlayerInventory playerInventory;

	private PlayerAnimator playerAnimator;

	private DisplayTextManager displayTextManager;

	private bool showingText = false;

	private Network_Player playerNetwork;

	private PickupItem pickupItem;

	private PickupChanneling pickupChanneling;

	private SoundManager soundManager;

	private QuestItemManager questItemManager;

	private CanvasHelper canvas;

	/// <summary>
	/// Raycastables hit on the previous frame, or null when none were hit. The current hit is
	/// compared against it to decide which enter and exit callbacks to fire.
	/// </summary>
	private System.Collections.Generic.List<IRaycastable> latestRaycastables;

	private void Start()
	{
		// Needs a Network_Player on the same GameObject; the next lines read its Animator and
		// Inventory straight away.
		playerNetwork = GetComponent<Network_Player>();
		playerAnimator = playerNetwork.Animator;
		playerInventory = playerNetwork.Inventory;
		displayTextManager = ComponentManager<DisplayTextManager>.Value;
		canvas = ComponentManager<CanvasHelper>.Value;
		soundManager = ComponentManager<SoundManager>.Value;
		questItemManager = ComponentManager<QuestItemManager>.Value;
	}

	private void Update()
	{
		if (!playerNetwork.IsLocalPlayer)
		{
			return;
		}
		// While any menu is open, prompts are hidden and no raycast runs, so no raycastable
		// receives callbacks that frame.
		if (CanvasHelper.ActiveMenu != 0)
		{
			displayTextManager.HideDisplayTexts();
			return;
		}
		RaycastInteractable raycastInteractable = RaycastForRayInteractables();
		// Cleared every frame so a reference from an earlier frame can never reach the Interact
		// handling below.
		pickupItem = null;
		pickupChanneling = null;
		bool flag = false;
		if ((bool)raycastInteractable)
		{
			isHoveringOverPickup = true;
			// The first matching tag picks the aim sprite. For Resource, the sprite comes from a
			// ResourceRegenerative in the children, and any other tag leaves the sprite unchanged.
			if (raycastInteractable.CompareTag("Pickup_Shovel"))
			{
				canvas.SetAimSprite(AimSprite.Shovelable);
			}
			else if (raycastInteractable.CompareTag("PickupHook"))
			{
				canvas.SetAimSprite(AimSprite.Mineable);
			}
			else if (raycastInteractable.CompareTag("Resource"))
			{
				ResourceRegenerative componentInChildren = raycastInteractable.transform.GetComponentInChildren<ResourceRegenerative>();
				if ((bool)componentInChildren)
				{
					canvas.SetAimSprite(componentInChildren.resource.aimAtSprite);
				}
			}
			else if (raycastInteractable.CompareTag("MacheteInteract"))
			{
				canvas.SetAimSprite(AimSprite.Macheteable);
			}
			else if (raycastInteractable.CompareTag("Tree"))
			{
				canvas.SetAimSprite(AimSprite.Choppable);
			}
			pickupItem = raycastInteractable.transform.GetComponent<PickupItem>();
			pickupChanneling = raycastInteractable.transform.GetComponent<PickupChanneling>();
			// Tap pickup is allowed only when a PickupItem is present, its canBePickedUp is set,
			// and it is not tagged NotPickupable.
			flag = pickupItem != null && pickupItem.canBePickedUp && !pickupItem.CompareTag("NotPickupable");
			// A channeled object that still has yield gets the hold prompt. Item nets get no tap
			// prompt, yet flag can still be true for them, so Interact still reaches
			// PickupItemNet.
			if (pickupChanneling != null && pickupChanneling.HasYield)
			{
				DisplayPickupName(isChanneledItem: true);
			}
			else if (flag && pickupItem.pickupItemType != PickupItemType.ItemNet)
			{
				DisplayPickupName();
			}
		}
		else
		{
			// The sprite is reset only on the transition from hovering to not hovering, not on
			// every empty frame.
			if ((bool)isHoveringOverPickup)
			{
				canvas.SetAimSprite(AimSprite.Default);
				isHoveringOverPickup = false;
			}
			if (showingText)
			{
				showingText = false;
				displayTextManager.HideDisplayTexts();
			}
		}
		if ((bool)flag && MyInput.GetButtonDown("Interact") && (bool)pickupItem)
		{
			PickupItemByType(pickupItem);
		}
	}

	/// <summary>
	/// The item name is written to LocalizationParameters.itemX before the term is fetched, and the
	/// prompt shows the main key bound to Interact. This reads the pickupItem field, so the caller
	/// must have set it.
	/// </summary>
	public void DisplayPickupName(bool isChanneledItem = false)
	{
		LocalizationParameters.itemX = pickupItem.PickupName;
		if (!isChanneledItem)
		{
			displayTextManager.ShowText(Helper.GetTerm("Game/PickUpX", true), MyInput.Keybinds["Interact"].MainKey);
		}
		else
		{
			displayTextManager.ShowText(Helper.GetTerm("Game/HoldToPickupX", true), MyInput.Keybinds["Interact"].MainKey);
		}
		showingText = true;
	}

	private RaycastInteractable RaycastForRayInteractables()
	{
		// Searches 10% past the use distance and includes trigger colliders; for example, a
		// UseDistance of 3 searches to 3.3.
		RaycastInteractable raycastInteractable = Helper.FindInteractable(Player.UseDistance * 1.1f, QueryTriggerInteraction.Collide);
		System.Collections.Generic.List<IRaycastable> raycastableObjects = null;
		if ((bool)raycastInteractable)
		{
			raycastableObjects = raycastInteractable.RaycastableObjects;
			// Any raycastable from last frame that is missing from this frame's list gets
			// OnRayExit.
			if (latestRaycastables.ContainsItems())
			{
				foreach (IRaycastable latestRaycastable in latestRaycastables)
				{
					if (raycastableObjects == null || !raycastableObjects.Contains(latestRaycastable))
					{
						latestRaycastable.OnRayExit();
					}
				}
			}
			if (raycastableObjects.ContainsItems())
			{
				foreach (IRaycastable raycastable in raycastableObjects)
				{
					if (raycastable != null)
					{
						// OnRayEnter fires only for objects that were not hit last frame, while
						// OnIsRayed fires for every current object on every frame.
						if (!latestRaycastables.ContainsItems() || !latestRaycastables.Contains(raycastable))
						{
							raycastable.OnRayEnter();
						}
						raycastable.OnIsRayed();
					}
				}
			}
		}
		else if (latestRaycastables.ContainsItems())
		{
			foreach (IRaycastable latestRaycastable2 in latestRaycastables)
			{
				if (latestRaycastable2 != null)
				{
					latestRaycastable2.OnRayExit();
				}
			}
		}
		// This frame's list is stored for comparison on the next frame.
		if (!raycastableObjects.ContainsItems())
		{
			latestRaycastables = null;
		}
		else
		{
			latestRaycastables = raycastableObjects;
		}
		return raycastInteractable;
	}

	/// <summary>
	/// Dispatches on pickupItemType. The `as` casts mean a NoteBookNote or ItemNet type on the
	/// wrong class reaches its handler as null. forcePickup has no effect on notes and nets.
	/// </summary>
	public void PickupItemByType(PickupItem pickupItem, bool forcePickup = false)
	{
		switch (pickupItem.pickupItemType)
		{
		case PickupItemType.NoteBookNote:
			PickupNoteBookNote(pickupItem as NoteBookNotePickup);
			break;
		case PickupItemType.DomesticAnimal:
			PickupDomestic(pickupItem, forcePickup);
			break;
		case PickupItemType.ItemNet:
			PickupItemNet(pickupItem as ItemNet);
			break;
		default:
			PickupItem(pickupItem, forcePickup);
			break;
		}
	}

	public void OnSceneEvent(SceneEvent sceneEvent)
	{
		if (sceneEvent == SceneEvent.AreaChange)
		{
			isHoveringOverPickup = false;
		}
	}

	public bool GetIsHoveringOverPickup()
	{
		return isHoveringOverPickup;
	}

	/// <summary>
	/// A valid itemInstance is added alone and the method returns. Otherwise the method adds each
	/// yield cost by UniqueName and amount, then one of each random dropper item, then runs every
	/// Pickup_Specific with this inventory.
	/// </summary>
	public void AddItemToInventory(PickupItem item)
	{
		if (!item)
		{
			return;
		}
		if (item.itemInstance != null && item.itemInstance.Valid)
		{
			playerInventory.AddItem(item.itemInstance);
			return;
		}
		if ((bool)item.yieldHandler)
		{
			if (item.yieldHandler.Yield.Count != 0)
			{
				foreach (Cost item2 in item.yieldHandler.Yield)
				{
					playerInventory.AddItem(item2.item.UniqueName, item2.amount);
				}
			}
		}
		else if (item != null && !(item is QuestItemPickup))
		{
			// Logged for a missing yield handler, except on quest items.
			Debug.Log("Yield handler is null" + item.gameObject.name, base.gameObject);
		}
		if ((bool)item.dropper)
		{
			Item_Base[] randomItems = item.dropper.GetRandomItems();
			for (int i = 0; i < randomItems.Length; i++)
			{
				if ((bool)randomItems[i])
				{
					playerInventory.AddItem(randomItems[i].UniqueName, 1);
				}
			}
		}
		if (item.specificPickups == null)
		{
			return;
		}
		Pickup_Specific[] specificPickups = item.specificPickups;
		foreach (Pickup_Specific pickup_Specific in specificPickups)
		{
			pickup_Specific.PickupSpecific(playerInventory);
		}
	}

	/// <summary>
	/// forcePickup bypasses canBePickedUp. A networked pickup is only removed through
	/// PickupObjectManager, with stopTrackUseRPC choosing which call, and nothing is added to the
	/// inventory here. A local pickup is added to the inventory and then returned to the pool.
	/// </summary>
	public void PickupItem(PickupItem pickup, bool forcePickup = false, bool triggerHandAnimation = true)
	{
		if (!forcePickup && !pickup.canBePickedUp)
		{
			return;
		}
		if (triggerHandAnimation)
		{
			playerAnimator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
		}
		if ((bool)pickup.networkID)
		{
			if (pickup.networkID.stopTrackUseRPC)
			{
				PickupObjectManager.RemovePickupItemNetwork(pickup.networkID, playerNetwork.steamID);
			}
			else
			{
				PickupObjectManager.RemovePickupItem(pickup.networkID, playerNetwork.steamID);
			}
		}
		else
		{
			AddItemToInventory(pickup);
			PoolManager.ReturnObject(pickup.gameObject);
		}
		displayTextManager.HideDisplayTexts();
	}

	/// <summary>
	/// Same flow as PickupItem, except that a networked animal first gets an itemInstance. Its
	/// exclusiveString is taken from the TextWriterObject under the domestic state machine, which
	/// is looked up on the pickup first and then on its parents.
	/// </summary>
	private void PickupDomestic(PickupItem pickup, bool forcePickup = false)
	{
		if (!forcePickup && !pickup.canBePickedUp)
		{
			return;
		}
		playerAnimator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
		if ((bool)pickup.networkID)
		{
			pickup.itemInstance = new ItemInstance(ItemManager.GetItemByIndex(257));
			AI_StateMachine_Domestic aI_StateMachine_Domestic = pickup.GetComponent<AI_StateMachine_Domestic>();
			if (!aI_StateMachine_Domestic)
			{
				aI_StateMachine_Domestic = pickup.GetComponentInParent<AI_StateMachine_Domestic>();
			}
			pickup.itemInstance.exclusiveString = aI_StateMachine_Domestic.transform.GetComponentInChildren<TextWriterObject>().GetText();
			if (pickup.networkID.stopTrackUseRPC)
			{
				PickupObjectManager.RemovePickupItemNetwork(pickup.networkID, playerNetwork.steamID);
			}
			else
			{
				PickupObjectManager.RemovePickupItem(pickup.networkID, playerNetwork.steamID);
			}
		}
		else
		{
			AddItemToInventory(pickup);
			PoolManager.ReturnObject(pickup.gameObject);
		}
		displayTextManager.HideDisplayTexts();
	}

	private void PickupItemNet(ItemNet itemNet)
	{
		// Plays the animation and moves the collected items to the player only when the net holds
		// something. The net itself stays in the scene.
		if (itemNet.itemCollector.collectedItems.Count > 0)
		{
			playerAnimator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
			itemNet.itemCollector.AddCollectedItemsToPlayer(playerNetwork);
		}
	}

	/// <summary>
	/// Plays the UI sound and removes the networked pickup, if there is one. It then always unlocks
	/// the note index through the notebook's networked call.
	/// </summary>
	private void PickupNoteBookNote(NoteBookNotePickup note, bool triggerHandAnimation = true)
	{
		if (triggerHandAnimation)
		{
			playerAnimator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
		}
		soundManager.PlayUI_MoveItem();
		if ((bool)note.networkID)
		{
			if (note.networkID.stopTrackUseRPC)
			{
				PickupObjectManager.RemovePickupItemNetwork(note.networkID, playerNetwork.steamID);
			}
			else
			{
				PickupObjectManager.RemovePickupItem(note.networkID, playerNetwork.steamID);
			}
		}
		note.noteBook.UnlockSpecificNoteNetworked(note.noteIndex);
	}

	private void PickupQuestItem(QuestItemPickup questItemPickup)
	{
		// The manager is fetched again here in case Start cached null.
		if (questItemManager == null)
		{
			questItemManager = ComponentManager<QuestItemManager>.Value;
		}
		questItemManager.AddQuestItemsNetworked(addItemToInventory: true, questItemPickup.questYield);
		// Falls back to a PickupItem_Networked on the same GameObject when networkID is unset.
		if (questItemPickup.networkID == null)
		{
			questItemPickup.networkID = questItemPickup.GetComponent<PickupItem_Networked>();
		}
		if ((bool)questItemPickup.networkID)
		{
			if (questItemPickup.networkID.stopTrackUseRPC)
			{
				PickupObjectManager.RemovePickupItemNetwork(questItemPickup.networkID, playerNetwork.steamID);
			}
			else
			{
				PickupObjectManager.RemovePickupItem(questItemPickup.networkID, playerNetwork.steamID);
			}
		}
		if ((bool)playerAnimator)
		{
			playerAnimator.SetAnimation(PlayerAnimation.Trigger_GrabItem);
		}
		if ((bool)soundManager)
		{
			soundManager.PlayUI_MoveItem();
		}
	}
}
