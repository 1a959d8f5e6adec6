/*
 * Shows a pick-up prompt that names its assigned item, using the item's display name as the
 * localization parameter.
 */
using UnityEngine;

public class BlockButton_PickupItemText : BlockButton
{
	[SerializeField]
	private Item_Base pickupItem;

	private void OnValidate()
	{
		if (pickupItem != null)
		{
			base.localizationTerm = "Game/PickUpX";
		}
	}

	public Item_Base GetPickupItem()
	{
		return pickupItem;
	}

	protected override void ShowOnHoverText(string p_localizationTerm, string p_keybindName)
	{
		if (!(pickupItem == null))
		{
			// Sets the shared itemX parameter before fetching the term so the localized text can
			// insert the name; with no item assigned, no prompt appears.
			LocalizationParameters.itemX = pickupItem.settings_Inventory.DisplayName;
			InteractableButton.displayTextManager.ShowText(Helper.GetTerm(localizationTerm, true), MyInput.Keybinds[p_keybindName].MainKey, 0, 0, true);
		}
	}
}
