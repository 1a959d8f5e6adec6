/*
 * Runs a placed cooking block: ingredients go into child slots, a recipe is chosen from them, the
 * host times the cook, and then portions are handed out one at a time. State lives in
 * currentRecipe and finishedPortions. No recipe means idle, a recipe with zero portions means
 * cooking, and a recipe with portions left means food is waiting. Each player action (insert,
 * remove, start, take food) is applied and broadcast when run on the host, or sent to the host
 * when run on a client; Deserialize applies the same actions when messages arrive. Nothing runs
 * until OnBlockPlaced has set up slots, managers and recipes.
 */
using FMODUnity;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CookingTable will present a UI for the local player to cook recipes, do the actual cooking process and start it throughout the network
/// </summary>
[RequireComponent(typeof(RaycastInteractable))]
public class CookingTable : MonoBehaviour_ID_Network, IRaycastable
{
	/// <summary>
	/// Non-null while cooking and while finished portions remain; it is cleared when the last
	/// portion is taken.
	/// </summary>
	[SerializeField] private SO_CookingTable_Recipe currentRecipe = null;

	[Tooltip("Used when cooking items that does not match a recipe")]
	[SerializeField] private SO_CookingTable_Recipe fallbackRecipe = null;

	[SerializeField] private GameObject finishedModel = null;
	[SerializeField] private GameObject gooModel = null;

	[Tooltip("What item to pick up food with")]
	[SerializeField] private Item_Base pickupFoodItem = null;

	[SerializeField] private ParticleSystem particle_active = null;
	[SerializeField] private ParticleSystem particle_complete = null;
	[SerializeField] private StudioEventEmitter eventEmitter_cooking = null;
	[SerializeField, EventRef] private string eventRef_stopCooking;
	[SerializeField, EventRef] private string eventRef_startCooking;

	[SerializeField] protected Animator anim = null;
	[SerializeField] private float startAnimDelay = 0f;

	// Components
	[HideInInspector] public Network_Player localPlayer = null;
	[HideInInspector] public DisplayTextManager displayText = null;

    private CookingTable_Slot[] slots;
	/// <summary>
	/// Static, so every table shares one recipe list that is loaded once from Resources.
	/// </summary>
	private static SO_CookingTable_Recipe[] allRecipes;
	private Dravelin_Network network = null;

	// Runtime stats
	private float cookTimer = 0f;
	/// <summary>
	/// Set from the recipe's Portions when cooking finishes and lowered by one per pickup; a
	/// non-zero value blocks a new cook.
	/// </summary>
	private uint finishedPortions = 0;

	// Fields
	protected bool hasBeenPlaced = false;

	public CookingTable_Slot[] Slots
    {
        get
        {
            return slots;
        }
    }
	public SO_CookingTable_Recipe CurrentRecipe
	{
		get
		{
			return currentRecipe;
		}

		set
		{
			currentRecipe = value;
		}
	}
	public float CookTimer
	{
		get
		{
			return cookTimer;
		}

		set
		{
			cookTimer = value;
		}
	}
	public uint Portions
	{
		get
		{
			return finishedPortions;
		}

		set
		{
			finishedPortions = value;
		}
	}

	/// <summary>
	/// Particles start stopped, so a fresh table shows no effects until HandleParticles decides
	/// otherwise.
	/// </summary>
	protected virtual void Awake()
	{
		if (this.particle_complete != null)
		{
			this.particle_complete.StopSafe();
		}
		if (this.particle_active != null)
		{
			this.particle_active.StopSafe();
		}
	}

	/// <summary>
	/// Runs once the block is placed in the world. It registers the table for network lookup,
	/// caches the managers, hides both food models, and prepares the slots and recipes. Update,
	/// OnIsRayed and OnRayExit return early until this has run.
	/// </summary>
	protected virtual void OnBlockPlaced()
	{
		this.hasBeenPlaced = true;
		NetworkIDManager.AddNetworkID(this, typeof(CookingTable));
		network = ComponentManager<Dravelin_Network>.Value;
		localPlayer = ComponentManager<Network_Player>.Value;
		this.displayText = ComponentManager<DisplayTextManager>.Value;
		this.gooModel.SetActive(false);
		this.finishedModel.SetActive(false);

		this.InitializeSlots();
		this.RetrieveAllRecipes();
	}

	protected virtual void Update()
	{
		if (!this.hasBeenPlaced)
		{
			return;
		}

		this.HandleBoilSound();
		this.HandleParticles();

		// Update the cooktimer & eventually finish
		if (Dravelin_Network.IsHost && this.IsCooking())
		{
			// Only the host reaches this. When the timer reaches the recipe's CookTime it
			// broadcasts Finish with the recipe index and finishes locally; clients finish when
			// that message arrives. For example, a CookTime of 10 s at about 0.0167 s per frame
			// takes roughly 600 frames.
			cookTimer += Time.deltaTime;
			if (cookTimer >= this.CurrentRecipe.CookTime)
			{
				Message_CookingPot_Recipe msg = new Message_CookingPot_Recipe(Messages.CookingPot_Finish, network.NetworkIDManager, this.ObjectIndex, (int)this.CurrentRecipe.RecipeIndex);
				network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				this.FinishCooking();
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		NetworkIDManager.RemoveNetworkID(this, typeof(CookingTable));
	}

	/// <summary>
	/// Called while the player looks at the table. It hides prompts when a menu is open, the player
	/// is busy, or the player is out of reach. Otherwise it offers to start cooking when no recipe
	/// is set, or to take food once one is.
	/// </summary>
	public void OnIsRayed()
	{
		if (!this.hasBeenPlaced)
		{
			return;
		}

		if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(this.transform.position, Player.UseDistance))
		{
			displayText.HideDisplayTexts();
			return;
		}

		if (this.currentRecipe == null)
		{
			this.HandleStartCooking();
		}
		else
		{
			this.HandlePickupFood();
		}
	}

	public void OnRayEnter()
	{
	}
	public void OnRayExit()
	{
		if (!this.hasBeenPlaced)
		{
			return;
		}

		if (this.displayText != null)
		{
			this.displayText.HideDisplayTexts();
		}
	}

	/// <summary>
	/// Slot callback for an insert. The host fills the slot and broadcasts, while a client only
	/// asks the host, which applies the insert in Deserialize.
	/// </summary>
	private void OnSlotInsertItem(Network_Player player, CookingTable_Slot slot, ItemInstance itemInstance)
	{
		Message_CookingPot_Slot message = new Message_CookingPot_Slot(Messages.CookingPot_Insert, network.NetworkIDManager, this.ObjectIndex, player.steamID, slot.Index, itemInstance);
		if (Dravelin_Network.IsHost)
		{
			slot.InsertItem(player, itemInstance);
			network.RPC(message, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}

	private void OnSlotPickupItem(Network_Player player, CookingTable_Slot slot, ItemInstance itemInstance)
	{
		Message_CookingPot_Slot message = new Message_CookingPot_Slot(Messages.CookingPot_Pickup, network.NetworkIDManager, this.ObjectIndex, player.steamID, slot.Index, itemInstance);
		if (Dravelin_Network.IsHost)
		{
			slot.RemoveItem(player);
			network.RPC(message, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
		else
		{
			network.SendP2P(network.HostID, message, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
		}
	}
	/// <summary>
	/// Matches by UniqueIndex, so a second instance of the same item type counts as already placed.
	/// </summary>
	public bool IngredientIsAlreadyPlaced(Item_Base ingredient)
	{
		foreach (CookingTable_Slot slot in this.slots)
		{
			if (slot.HasItem && slot.CurrentItem.UniqueIndex == ingredient.UniqueIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For example, two filled slots and no leftover portions give true; any leftover portion
	/// blocks a new cook until all are taken.
	/// </summary>
	public virtual bool CanStartCooking()
	{
		return this.finishedPortions == 0 && this.GetIngredientCount() != 0;
	}

	/// <summary>
	/// A set recipe with no portions yet marks a cook in progress; subclasses add further
	/// conditions.
	/// </summary>
	protected virtual bool IsCooking()
	{
		return this.CurrentRecipe != null && this.Portions == 0;
	}

	private void HandleStartCooking()
	{
		if (this.CanStartCooking())
		{
			displayText.ShowText(Helper.GetTerm("Game/StartCooking", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
			if (MyInput.GetButtonDown("Interact"))
			{
				// The message starts with -1 because only the host picks the recipe. The host
				// resolves it from the slot ingredients and writes its index into the message
				// before broadcasting.
				Message_CookingPot_Recipe msg = new Message_CookingPot_Recipe(Messages.CookingPot_Start, network.NetworkIDManager, this.ObjectIndex, -1);
				if (Dravelin_Network.IsHost)
				{
					if (Dravelin_Network.IsHost)
					{
						this.CurrentRecipe = this.GetRecipeFromIngredients();
						msg.recipeIndex = (int)this.CurrentRecipe.RecipeIndex;
					}

					network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					this.StartCooking(this.CurrentRecipe);
				}
				else
				{
					network.SendP2P(network.HostID, msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
				}

				displayText.HideDisplayTexts();
			}
		}
	}

	/// <summary>
	/// Offers the pickup only when finished portions remain and the selected hotbar item is the
	/// configured pickup item; otherwise the prompt is hidden.
	/// </summary>
	private void HandlePickupFood()
	{
		if (this.currentRecipe != null && this.finishedPortions > 0)
		{
			ItemInstance item = localPlayer.Inventory.GetSelectedHotbarItem();
			if (item != null && item.Valid && item.UniqueIndex == this.pickupFoodItem.UniqueIndex)
			{
				displayText.ShowText("Pickup " + this.currentRecipe.Result.settings_Inventory.DisplayName, MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
				if (MyInput.GetButtonDown("Interact"))
				{
					Message_NetworkBehaviour_ID_SteamID pickupMessage = new Message_NetworkBehaviour_ID_SteamID(Messages.CookingPot_PickupFood, network.NetworkIDManager, this.ObjectIndex, localPlayer.steamID);

					if (Dravelin_Network.IsHost)
					{
						network.RPC(pickupMessage, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
						this.PickupFood(localPlayer);
					}
					else
					{
						network.SendP2P(network.HostID, pickupMessage, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
					}

					displayText.HideDisplayTexts();
				}
			}
			else
			{
				displayText.HideDisplayTexts();
			}
		}
	}

	/// <summary>
	/// Starts or stops the boil loop only when the cooking state changes, so a playing emitter
	/// isn't restarted every frame.
	/// </summary>
	private void HandleBoilSound()
	{
		if (this.eventEmitter_cooking != null)
		{
			if (this.eventEmitter_cooking.IsPlaying() && !this.IsCooking())
			{
				this.eventEmitter_cooking.Stop();
			}
			else if (!this.eventEmitter_cooking.IsPlaying() && this.IsCooking())
			{
				this.eventEmitter_cooking.Play();
			}
		}
	}

	/// <summary>
	/// Three visual states: active particles while cooking, completion particles while portions
	/// wait, and none when idle.
	/// </summary>
	private void HandleParticles()
	{
		if (this.IsCooking())
		{
			if (this.particle_active != null)
			{
				this.particle_active.PlaySafe();
			}

			if (this.particle_complete != null)
			{
				this.particle_complete.StopSafe();
			}
		}
		else if (this.CurrentRecipe != null && this.Portions > 0)
		{
			if (this.particle_active != null)
			{
				this.particle_active.StopSafe();
			}
			if (this.particle_complete != null)
			{
				this.particle_complete.PlaySafe();
			}
		}
		else
		{
			if (this.particle_active != null)
			{
				this.particle_active.StopSafe();
			}
			if (this.particle_complete != null)
			{
				this.particle_complete.StopSafe();
			}
		}
	}

	/// <summary>
	/// Resets the timer and portions, plays each slot's throw-in animation, and delays the animator
	/// by startAnimDelay. It refuses a null recipe or a table that can't start, such as one still
	/// holding portions.
	/// </summary>
	protected virtual bool StartCooking(SO_CookingTable_Recipe recipe)
	{
		// Just dont start cooking if something went wrong somehow
		if (recipe == null)
		{
			return false;
		}
		if (!this.CanStartCooking())
		{
			return false;
		}
		this.CurrentRecipe = recipe;
		this.cookTimer = 0f;
		this.finishedPortions = 0;

        foreach (CookingTable_Slot slot in slots)
        {
			slot.ThrowItemIntoPotAnimation();
        }

		StartCoroutine(SetAnimationState(true, startAnimDelay));
		return true;
	}

	/// <summary>
	/// Waits the delay, plays the start or stop one-shot at the table's position, then sets the
	/// animator's Cooking flag.
	/// </summary>
	private IEnumerator SetAnimationState(bool state, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Sound
			if (state)
			{
				RuntimeManager.PlayOneShot(eventRef_startCooking, transform.position);
			}
			else
            {
				RuntimeManager.PlayOneShot(eventRef_stopCooking, transform.position);
			}

        anim.SetBool("Cooking", state);
    }

	/// <summary>
	/// Fills finishedPortions from the recipe, picks the goo or finished model, and stops the
	/// cooking animation with no delay.
	/// </summary>
	protected virtual void FinishCooking()
	{
		if (this.currentRecipe.Result.UniqueIndex != 203)
		{
			AchievementHandler.UnlockAchievement(AchievementType.ach_cookedRecipe);
		}
		this.finishedPortions = this.currentRecipe.Portions;
		this.SetFinishedFoodModel();
		StartCoroutine(SetAnimationState(false, 0));
	}

	/// <summary>
	/// Only the local player's inventory changes: one pickup item is removed and one result is
	/// added. Remote peers just play the grab animation and count down. For example, 3 portions
	/// take three pickups, and at 0 the recipe is cleared and both models are hidden, returning the
	/// table to idle.
	/// </summary>
	private bool PickupFood(Network_Player player)
	{
		if (this.finishedPortions == 0 || this.CurrentRecipe == null || player == null)
		{
			return false;
		}
		if (player.IsLocalPlayer)
		{
			player.Inventory.RemoveItem(this.pickupFoodItem.UniqueName, 1);
			player.Inventory.AddItem(this.currentRecipe.Result.UniqueName, 1);
		}

		player.Animator.SetAnimation(PlayerAnimation.Trigger_GrabItem, false);

		this.finishedPortions--;
		if (this.finishedPortions == 0)
		{
			this.CurrentRecipe = null;
			this.gooModel.SetActive(false);
			this.finishedModel.SetActive(false);
		}

		return true;
	}
	/// <summary>
	/// Loads only while the shared cache is null, so later tables reuse the first load.
	/// </summary>
	private void RetrieveAllRecipes()
	{
		if (allRecipes == null)
		{
			allRecipes = Resources.LoadAll<SO_CookingTable_Recipe>("CookingPot_RecipeAssets");
		}
	}
	/// <summary>
	/// Negative indices, such as the -1 in a client's start request, yield null; otherwise the
	/// first recipe with a matching RecipeIndex is returned.
	/// </summary>
	private SO_CookingTable_Recipe GetRecipeFromIndex(int recipeIndex)
	{
		if (recipeIndex < 0)
		{
			return null;
		}

		this.RetrieveAllRecipes();
		foreach (SO_CookingTable_Recipe recipe in allRecipes)
		{
			if (recipe.RecipeIndex == recipeIndex)
			{
				return recipe;
			}
		}

		return null;
	}
	/// <summary>
	/// Returns the first valid recipe, in load order, that the slot contents complete, and falls
	/// back to fallbackRecipe when none match.
	/// </summary>
	private SO_CookingTable_Recipe GetRecipeFromIngredients()
	{
		this.RetrieveAllRecipes();
		if (allRecipes == null)
		{
			return this.fallbackRecipe;
		}
		Item_Base[] currentIngredients = this.GetCurrentIngredients().ToArray();
		foreach (SO_CookingTable_Recipe recipe in allRecipes)
		{
			if (recipe.IsValid && recipe.DoesIngredientsCompleteRecipe(currentIngredients))
			{
				return recipe;
			}
		}
		return this.fallbackRecipe;
	}
	/// <summary>
	/// Gathers the base items of filled slots only; duplicates are kept.
	/// </summary>
	private List<Item_Base> GetCurrentIngredients()
	{
		List<Item_Base> ingredients = new List<Item_Base>();
		foreach (CookingTable_Slot slot in this.slots)
		{
			if (slot.HasItem)
			{
				ingredients.Add(slot.CurrentItem.baseItem);
			}
		}
		return ingredients;
	}
	/// <summary>
	/// Collects the slots from child objects, binds each one to this table, and subscribes to its
	/// insert and pickup events, so player actions go through the network path.
	/// </summary>
	private void InitializeSlots()
	{
		this.slots = base.GetComponentsInChildren<CookingTable_Slot>();
		if (this.slots != null)
		{
			for (int i = 0; i < this.slots.Length; i++)
			{
				CookingTable_Slot slot = this.slots[i];
				if (slot == null) continue;

				slot.Initialize(this);
				slot.OnInsertItem += this.OnSlotInsertItem;
				slot.OnPickupItem += this.OnSlotPickupItem;
			}
		}
	}
	/// <summary>
	/// Looks slots up by their own Index rather than array position, which is how saves and
	/// messages refer to them.
	/// </summary>
	private CookingTable_Slot GetSlotFromIndex(int slotIndex)
	{
		if (slotIndex < 0)
		{
			return null;
		}

		if (this.slots == null)
		{
			return null;
		}

		for (int i = 0; i < this.slots.Length; i++)
		{
			if (this.slots[i].Index == slotIndex)
			{
				return this.slots[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Number of filled slots; CanStartCooking only needs it to be non-zero.
	/// </summary>
	private uint GetIngredientCount()
	{
		uint count = 0;
		foreach (CookingTable_Slot slot in this.slots)
		{
			if (slot.HasItem)
			{
				count++;
			}
		}

		return count;
	}

	/// <summary>
	/// Exactly one of the two models is active: goo for the fallback recipe and the finished model
	/// for any other.
	/// </summary>
	private void SetFinishedFoodModel()
	{
		gooModel.SetActive(this.CurrentRecipe == this.fallbackRecipe);
		this.finishedModel.SetActive(this.CurrentRecipe != this.fallbackRecipe);
	}

	/// <summary>
	/// Saves the pot state only once the block is placed; otherwise the base save is used.
	/// </summary>
	public override RGD Serialize_Save()
	{
		if (hasBeenPlaced)
		{
			return new RGD_Block_CookingPot(GetComponent<Block>(), new RGD_CookingPot(this));
		}
		return base.Serialize_Save();
	}
	/// <summary>
	/// Rebuilds state from a save: the timer, the portions, and the recipe (looked up by index,
	/// null if not found). It shows the food model when portions wait and sets the Cooking
	/// animation when mid-cook. Saved slots are matched by slotIndex and skipped when no slot
	/// matches, so the slots must already be initialized.
	/// </summary>
	public virtual void RestoreCookingPot(RGD_CookingPot rgdCookingPot)
	{
		if (rgdCookingPot == null)
		{
			return;
		}

		this.CookTimer = rgdCookingPot.cookTimer;
		this.Portions = rgdCookingPot.portions;
		this.CurrentRecipe = this.GetRecipeFromIndex(rgdCookingPot.recipeIndex);
		if (this.CurrentRecipe != null && this.Portions > 0)
		{
			this.SetFinishedFoodModel();
		}

		this.anim.SetBool("Cooking", this.CurrentRecipe != null && this.Portions == 0);

		// Restore slots
		if (rgdCookingPot.rgdSlots != null)
		{
			for (int i = 0; i < rgdCookingPot.rgdSlots.Length; i++)
			{
				RGD_CookingPot_Slot rgdSlot = rgdCookingPot.rgdSlots[i];

				CookingTable_Slot slot = this.GetSlotFromIndex(rgdSlot.slotIndex);
				if (slot != null)
				{
					rgdSlot.RestoreSlot(slot);
				}
			}
		}
	}
	/// <summary>
	/// Applies actions that arrive over the network. Insert and pickup are applied only when the
	/// slot state and the sending player are valid; for example, an insert into an occupied slot
	/// returns false.
	/// </summary>
	public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
	{
		Messages type = msg.Type;
		switch (type)
		{
			case Messages.CookingPot_Insert:
				{
					Message_CookingPot_Slot slotMessage = msg as Message_CookingPot_Slot;
					CookingTable_Slot slot = this.GetSlotFromIndex(slotMessage.slotIndex);
					Network_Player player = network.GetPlayerFromID(slotMessage.SteamID);

					if (slot != null && !slot.HasItem && player != null)
					{
						slot.InsertItem(player, slotMessage.rgdItemInstance.GetRealInstance());
						return true;
					}
				}
				return false;

			case Messages.CookingPot_Pickup:
				{
					Message_CookingPot_Slot slotMessage = msg as Message_CookingPot_Slot;
					CookingTable_Slot slot = this.GetSlotFromIndex(slotMessage.slotIndex);
					Network_Player player = network.GetPlayerFromID(slotMessage.SteamID);

					if (slot != null && slot.HasItem && player != null)
					{
						slot.RemoveItem(player);
						return true;
					}
				}
				return false;

			case Messages.CookingPot_PickupFood:
				{
					Message_NetworkBehaviour_ID_SteamID pickupMessage = msg as Message_NetworkBehaviour_ID_SteamID;
					Network_Player player = network.GetPlayerFromID(pickupMessage.SteamID);
					return this.PickupFood(player);
				}
			case Messages.CookingPot_Start:
				{
					Message_CookingPot_Recipe recipeMessage = msg as Message_CookingPot_Recipe;
					SO_CookingTable_Recipe recipe = null;

					// On the host, a start request re-derives the recipe from the host's own slots
					// and stores its index in the message; clients look the recipe up by the index
					// the host chose.
					if (Dravelin_Network.IsHost)
					{
						recipe = this.GetRecipeFromIngredients();
						recipeMessage.recipeIndex = (int)recipe.RecipeIndex;
					}
					else
					{
						recipe = this.GetRecipeFromIndex(recipeMessage.recipeIndex);
					}

					return this.StartCooking(recipe);
				}
			case Messages.CookingPot_Finish:
				{
					Message_CookingPot_Recipe recipeMessage = msg as Message_CookingPot_Recipe;
					// The recipe is taken from the host's index before finishing, so a client ends
					// up with the host's result even if its own state differed.
					SO_CookingTable_Recipe recipe = this.GetRecipeFromIndex(recipeMessage.recipeIndex);
					if (recipe != null)
					{
						this.currentRecipe = recipe;
						this.FinishCooking();
					}
				}
				return false;

		}

		return false;
	}
}

[System.Serializable]
public class Message_CookingPot_Slot : Message_NetworkBehaviour_ID_SteamID
{
	/// <summary>
	/// Carries the slot index and a serializable item snapshot for insert and pickup messages.
	/// </summary>
	public int slotIndex;
	public RGD_ItemInstance rgdItemInstance;
	public Message_CookingPot_Slot(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, CSteamID steamID, int slotIndex, ItemInstance itemInstance) : base(type, behaviour, networkID_ObjectIndex, steamID)
	{
		this.slotIndex = slotIndex;
		this.rgdItemInstance = new RGD_ItemInstance(itemInstance);
	}
}
[System.Serializable]
public class Message_CookingPot_Recipe : Message_NetworkBehaviour_ID
{
	/// <summary>
	/// Holds the recipe index; -1 marks a start request whose recipe the host still has to choose.
	/// </summary>
	public int recipeIndex;
	public Message_CookingPot_Recipe(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, int recipeIndex) : base(type, behaviour, networkID_ObjectIndex)
	{
		this.recipeIndex = recipeIndex;
	}
}
