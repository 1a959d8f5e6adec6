using System.Collections.Generic;
using UnityEngine;

public class SO_CookingTable_Recipe : ScriptableObject
{
	[SerializeField] private uint recipeIndex = 0;
	[SerializeField] private string recipeTypeTerm = string.Empty;
	[SerializeField] private Item_Base result = null;
	[SerializeField] private uint portions = 1;
	[SerializeField] private float cookTime = 60f;
	[SerializeField] private CostMultiple[] recipeCost = null;

	public uint RecipeIndex
	{
		get
		{
			return recipeIndex;
		}
	}
	public Item_Base Result
	{
		get
		{
			return result;
		}
	}
	public uint Portions
	{
		get
		{
			return portions;
		}
	}
	public float CookTime
	{
		get
		{
			return cookTime;
		}
	}
	public CostMultiple[] RecipeCost
	{
		get
		{
			return recipeCost;
		}
	}
	public bool IsValid
	{
		get
		{
			return result != null && recipeCost != null && recipeCost.Length > 0;
		}
	}

	public string GetRecipeTypeLabel()
	{
		return Helper.GetTerm(recipeTypeTerm, false);
	}

	public bool DoesIngredientsCompleteRecipe(Item_Base[] ingredients)
	{
		List<Item_Base> remaining = new List<Item_Base>(ingredients);
		foreach (CostMultiple cost in recipeCost)
		{
			for (int i = 0; i < cost.amount; i++)
			{
				Item_Base ingredient = remaining.Find(item => System.Array.Exists(cost.items, costItem => costItem.UniqueIndex == item.UniqueIndex));
				if (ingredient == null)
				{
					return false;
				}
				remaining.Remove(ingredient);
			}
		}
		return remaining.Count == 0;
	}
}
