using UnityEngine;

public class CostCollection : MonoBehaviour
{
	[SerializeField]
	private BuildingUI_CostBox[] costBoxes;

	public void ShowCost(CostMultiple[] cost)
	{
		PlayerInventory inventory = ComponentManager<PlayerInventory>.Value;
		for (int i = 0; i < costBoxes.Length; i++)
		{
			BuildingUI_CostBox costBox = costBoxes[i];
			costBox.gameObject.SetActive(i < cost.Length);
			if (i < cost.Length)
			{
				costBox.SetRequiredItem(cost[i].items);
				costBox.SetRequiredAmount(cost[i].amount);
				costBox.SetAmountInInventory(inventory);
			}
		}
	}
}
