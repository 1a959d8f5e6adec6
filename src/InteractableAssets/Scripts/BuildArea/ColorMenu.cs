using System;
using System.Collections.Generic;
using UnityEngine;

public class ColorMenu : MonoBehaviour
{
	[Serializable]
	public class PaintCost
	{
		public int redCost;

		public int yellowCost;

		public int blueCost;

		public int whiteCost;

		public int blackCost;
	}

	public static bool UseTwoColors;

	public ColorPicker primaryColorPicker;

	public ColorPicker secondaryColorPicker;

	public CostCollection cursorCostCollection;

	[SerializeField]
	private GameObject secondaryColorParent;

	[HideInInspector]
	public PaintCost currentPaintCost = new PaintCost();

	private void Awake()
	{
		ComponentManager<ColorMenu>.Value = this;
	}

	private void UpdatePaintCost()
	{
		SO_ColorValue primary = primaryColorPicker.SelectedColorValue;
		SO_ColorValue secondary = UseTwoColors ? secondaryColorPicker.SelectedColorValue : null;
		currentPaintCost = new PaintCost();
		foreach (SO_ColorValue color in new SO_ColorValue[] { primary, (secondary != null && !secondary.IsSameColor(primary)) ? secondary : null })
		{
			if (color != null)
			{
				currentPaintCost.redCost += color.paintCost.redCost;
				currentPaintCost.yellowCost += color.paintCost.yellowCost;
				currentPaintCost.blueCost += color.paintCost.blueCost;
				currentPaintCost.whiteCost += color.paintCost.whiteCost;
				currentPaintCost.blackCost += color.paintCost.blackCost;
			}
		}
	}

	private KeyValuePair<string, int>[] GetCostEntries()
	{
		return new KeyValuePair<string, int>[]
		{
			new KeyValuePair<string, int>("Color_Red", currentPaintCost.redCost),
			new KeyValuePair<string, int>("Color_Yellow", currentPaintCost.yellowCost),
			new KeyValuePair<string, int>("Color_Blue", currentPaintCost.blueCost),
			new KeyValuePair<string, int>("Color_White", currentPaintCost.whiteCost),
			new KeyValuePair<string, int>("Color_Black", currentPaintCost.blackCost)
		};
	}

	public void RefreshCursorCostCollection()
	{
		UpdatePaintCost();
		List<CostMultiple> costs = new List<CostMultiple>();
		foreach (KeyValuePair<string, int> entry in GetCostEntries())
		{
			if (entry.Value > 0)
			{
				costs.Add(new CostMultiple { items = new Item_Base[] { ItemManager.GetItemByName(entry.Key) }, amount = entry.Value });
			}
		}
		cursorCostCollection.ShowCost(costs.ToArray());
	}

	public bool HasEnoughMaterialsToPaint()
	{
		UpdatePaintCost();
		if (Cheat.UseGodMode)
		{
			return true;
		}
		PlayerInventory inventory = ComponentManager<Network_Player>.Value.Inventory;
		foreach (KeyValuePair<string, int> entry in GetCostEntries())
		{
			if (inventory.GetItemCount(entry.Key) < entry.Value)
			{
				return false;
			}
		}
		return true;
	}

	public void OnPaintbrushPaint(SO_ColorValue primary, SO_ColorValue secondary, uint patternIndex)
	{
		RefreshCursorCostCollection();
	}

	public void SelectPatternButtonFromIndex(uint patternIndex)
	{
		foreach (PatternButton button in GetComponentsInChildren<PatternButton>(true))
		{
			if (button.pattern != null && button.pattern.uniquePatternIndex == patternIndex)
			{
				button.Select();
				return;
			}
		}
	}

	public void Button_Secondary()
	{
		UseTwoColors = !UseTwoColors;
		if (secondaryColorParent != null)
		{
			secondaryColorParent.SetActive(UseTwoColors);
		}
	}
}
