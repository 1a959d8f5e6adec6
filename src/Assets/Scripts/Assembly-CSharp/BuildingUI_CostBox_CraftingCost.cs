/// <summary>
/// Greys out when the requirement is unmet, and while an icon is hovered it shows that item's
/// description in the player's inventory, clearing it on exit.
/// </summary>
public class BuildingUI_CostBox_CraftingCost : BuildingUI_CostBox_Disabled, SceneEventInterface
{
	/// <summary>
	/// Static: the first box to start fetches it, and it is cleared on return to the main menu so
	/// the next session fetches it again.
	/// </summary>
	private static PlayerInventory playerInventory;

	public PlayerInventory PlayerInventory => playerInventory;

	private void Start()
	{
		if (playerInventory == null)
		{
			playerInventory = ComponentManager<Network_Player>.Value.Inventory;
		}
	}

	void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
	{
		if (sceneEvent == SceneEvent.OnBackToMainMenu)
		{
			playerInventory = null;
		}
	}

	public override void PointerEnterSub(BuildingUI_CostBox_Sub sub)
	{
		if (sub != null && playerInventory != null)
		{
			playerInventory.SetItemDescription(sub.item);
		}
	}

	public override void PointerExitSub(BuildingUI_CostBox_Sub sub)
	{
		if (playerInventory != null)
		{
			playerInventory.SetItemDescription(null);
		}
	}
}
