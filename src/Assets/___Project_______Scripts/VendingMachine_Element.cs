/*
 * One entry of a vending machine. It shows the required item and the output item with their
 * amounts, reports whether a player meets the requirement, and on the host takes the required
 * items. The requirement is a quest item, counted globally by QuestItemManager, or an inventory
 * item, which is checked and removed only for the local player.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VendingMachine_Element : MonoBehaviour
{
	public InteractableButton_Networked networked_button;

	public QuestEventBase.InteractRequirementItem interactRequirement;

	public QuestEventBase.InteractRequirementItem itemExtract;

	[SerializeField]
	private TextMeshProUGUI requirementLabel;

	[SerializeField]
	private Image requirementImage;

	[SerializeField]
	private Image outputImage;

	[SerializeField]
	private TextMeshProUGUI outputCountLabel;

	private void Start()
	{
		if (interactRequirement != null)
		{
			SetUI(interactRequirement, itemExtract);
			return;
		}
		Debug.Log("Vending machine element does not have a requirement " + base.transform.name, base.gameObject);
	}

	public void SetUI(QuestEventBase.InteractRequirementItem requirement, QuestEventBase.InteractRequirementItem output)
	{
		if (requirement != null)
		{
			// Labels read "X" plus the amount, so an amount of 3 shows "X3". The sprite is the
			// quest item's image when IsQuestItem is set, otherwise the inventory item's sprite.
			requirementLabel.text = "X" + requirement.amount;
			requirementImage.sprite = (requirement.IsQuestItem ? requirement.questItem.itemImage : requirement.inventoryItem.settings_Inventory.Sprite);
		}
		if (output != null)
		{
			outputImage.sprite = (output.IsQuestItem ? output.questItem.itemImage : output.inventoryItem.settings_Inventory.Sprite);
			outputCountLabel.text = "X" + output.amount;
		}
	}

	public bool HasInteractRequirement(Network_Player player)
	{
		if (interactRequirement != null)
		{
			// The quest item count is global, so it is checked the same way for any player.
			if (interactRequirement.questItem != null && !QuestItemManager.HasQuestItem(interactRequirement.questItem.questItemType, interactRequirement.amount))
			{
				return false;
			}
			if (interactRequirement.inventoryItem != null)
			{
				// The inventory count is checked only for the local player; for a remote player
				// this path returns true.
				if (player.IsLocalPlayer && player.Inventory.GetItemCount(interactRequirement.inventoryItem) < interactRequirement.amount)
				{
					return false;
				}
				return true;
			}
			return true;
		}
		return true;
	}

	public void ConsumeRequiredItems(Network_Player player, QuestItemManager questItemManager)
	{
		if (!Dravelin_Network.IsHost || interactRequirement == null)
		{
			return;
		}
		if (interactRequirement.questItem != null)
		{
			// Subtracts the amount by adding its negative, then calls
			// SendModifiedQuestItemsMessage.
			QuestItemManager.AddQuestItem(interactRequirement.questItem.questItemType, -interactRequirement.amount, false);
			questItemManager.SendModifiedQuestItemsMessage();
		}
		// This runs only on the host and needs the local player, so only the host's own inventory
		// is reduced here.
		if (interactRequirement.inventoryItem != null && player.IsLocalPlayer)
		{
			player.Inventory.RemoveItem(interactRequirement.inventoryItem.UniqueName, interactRequirement.amount);
		}
	}

	private void RefreshUI()
	{
		SetUI(interactRequirement, itemExtract);
	}
}
