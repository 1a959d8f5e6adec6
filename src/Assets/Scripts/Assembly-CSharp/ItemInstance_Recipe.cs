using System;

[Serializable]
public class ItemInstance_Recipe
{
	public bool CanCraft;

	public int AmountToCraft = 1;

	public CostMultiple[] NewCost = new CostMultiple[0];

	public bool IsBlueprint;

	public Item_Base BlueprintItem;

	public Item_Base baseSkinItem;

	public bool LearnedFromBeginning;

	public bool HiddenInResearchTable;

	public bool Learned;

	public bool HasEnoughResourcesToCraft(PlayerInventory inventory)
	{
		if (GameModeValueManager.GetCurrentGameModeValue().playerSpecificVariables.unlimitedResources)
		{
			return true;
		}
		foreach (CostMultiple cost in NewCost)
		{
			int count = 0;
			foreach (Item_Base item in cost.items)
			{
				count += inventory.GetItemCount(item);
			}
			if (count < cost.amount)
			{
				return false;
			}
		}
		return true;
	}
}
