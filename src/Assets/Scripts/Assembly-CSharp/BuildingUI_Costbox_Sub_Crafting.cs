/*
 * A crafting cost icon that reports hovering to its parent crafting box through the pointer
 * handler interfaces. While hovered it can show a quick-craft button. Each frame that button is
 * interactable only while the player has enough resources for the item's recipe. Pressing it
 * removes the recipe cost and adds the crafted amount to the inventory.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingUI_Costbox_Sub_Crafting : BuildingUI_CostBox_Sub, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler
{
	[SerializeField]
	private Button quickCraftButton;

	private BuildingUI_CostBox_CraftingCost costBox;

	/// <summary>
	/// The base Start is not called, so no event-trigger entries are added; hover reaches the box
	/// only through the handlers below.
	/// </summary>
	protected override void Start()
	{
		costBox = GetComponentInParent<BuildingUI_CostBox_CraftingCost>();
	}

	private void Update()
	{
		if (quickCraftButton != null && quickCraftButton.gameObject.activeInHierarchy)
		{
			quickCraftButton.interactable = item.settings_recipe.HasEnoughResourcesToCraft(costBox.PlayerInventory);
		}
	}

	private void OnDisable()
	{
		if (quickCraftButton != null)
		{
			// Hiding the button here stops it from showing again when the icon is re-enabled
			// without being hovered.
			quickCraftButton.gameObject.SetActive(value: false);
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		costBox.PointerEnterSub(this);
		// The button is offered only for craftable items that have a non-empty cost.
		if (quickCraftButton != null && item.settings_recipe.CanCraft && item.settings_recipe.NewCost.Length != 0)
		{
			quickCraftButton.gameObject.SetActive(value: true);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		costBox.PointerExitSub(this);
		if (quickCraftButton != null)
		{
			quickCraftButton.gameObject.SetActive(value: false);
		}
	}

	public void OnQuickCraft()
	{
		if (item != null)
		{
			costBox.PlayerInventory.RemoveCostMultiple(item.settings_recipe.NewCost);
			costBox.PlayerInventory.AddItem(item.UniqueName, item.settings_recipe.AmountToCraft);
		}
	}
}
