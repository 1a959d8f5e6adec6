/*
 * A cost slot that shows one or more accepted items and an "amount/required" label. Refresh
 * rebuilds the display: it grows the pool of sub-slots to the item count, fills and shows one
 * sub-slot per item, hides the extras, and shows the display name only when there is a single
 * item. SetAmount, IncrementAmount and SetAmountInInventory change the amount, and each of them
 * refreshes. SetAmountInInventory adds up the player's counts across all listed items. In
 * unlimited-resources mode the label reads full and the amount becomes int.MaxValue. An optional
 * radial image shows a fill fraction.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingUI_CostBox : MonoBehaviour
{
	[SerializeField]
	private BuildingUI_CostBox_Sub subPrefab;

	[SerializeField]
	private List<BuildingUI_CostBox_Sub> subs;

	[SerializeField]
	private Transform subParent;

	[SerializeField]
	private Image radialImage;

	[SerializeField]
	protected Text label;

	[SerializeField]
	protected TextMeshProUGUI labelTextMeshPro;

	[SerializeField]
	protected Text displayName;

	[SerializeField]
	protected List<Item_Base> items;

	[SerializeField]
	protected int requiredAmount = 1;

	private int amount;

	private void Awake()
	{
		SetRadial(visible: false);
	}

	public virtual void Refresh()
	{
		// An empty item list leaves the whole display, label included, as it was.
		if (items == null || items.Count == 0)
		{
			return;
		}
		// The pool only grows; subs left over from an earlier, larger list are hidden below rather
		// than destroyed.
		if (subs == null || items.Count > subs.Count)
		{
			SetNewSubLength(items.Count);
		}
		if (displayName != null)
		{
			displayName.gameObject.SetActive(items.Count == 1);
		}
		for (int i = 0; i < subs.Count; i++)
		{
			BuildingUI_CostBox_Sub buildingUI_CostBox_Sub = subs[i];
			if (i < items.Count)
			{
				Item_Base item = items[i];
				buildingUI_CostBox_Sub.item = item;
				if (buildingUI_CostBox_Sub.itemImage != null)
				{
					buildingUI_CostBox_Sub.itemImage.sprite = item.settings_Inventory.Sprite;
				}
				// The name comes from the first item and is written only while the name object is
				// active.
				if ((bool)displayName && displayName.gameObject.activeInHierarchy && i == 0)
				{
					displayName.text = item.settings_Inventory.DisplayName;
				}
				buildingUI_CostBox_Sub.gameObject.SetActive(value: true);
			}
			else
			{
				buildingUI_CostBox_Sub.gameObject.SetActive(value: false);
			}
		}
		if (GameModeValueManager.GetCurrentGameModeValue().playerSpecificVariables.unlimitedResources)
		{
			// With unlimited resources the label reads full, for example "3/3", whatever the
			// amount is.
			SetLabel(requiredAmount + "/" + requiredAmount);
		}
		else
		{
			SetLabel(amount + "/" + requiredAmount);
		}
	}

	public virtual void PointerEnterSub(BuildingUI_CostBox_Sub sub)
	{
	}

	public virtual void PointerExitSub(BuildingUI_CostBox_Sub sub)
	{
	}

	public bool RequiresItem(Item_Base item)
	{
		foreach (Item_Base item2 in items)
		{
			if (item2.UniqueIndex == item.UniqueIndex)
			{
				return true;
			}
		}
		return false;
	}

	public bool RequiresItem(string uniqueName)
	{
		foreach (Item_Base item in items)
		{
			if (item.UniqueName == uniqueName)
			{
				return true;
			}
		}
		return false;
	}

	public bool MeetsRequirements()
	{
		return amount >= requiredAmount;
	}

	public void SetAmount(int newAmount)
	{
		amount = newAmount;
		Refresh();
	}

	public void IncrementAmount(int amountToIncrement)
	{
		amount += amountToIncrement;
		// Clamped to 0..requiredAmount, so adding 2 to 2 with a requirement of 3 gives 3;
		// SetAmount does no clamping.
		amount = Mathf.Clamp(amount, 0, requiredAmount);
		Refresh();
	}

	public void SetAmountInInventory(PlayerInventory inventory)
	{
		if (!GameModeValueManager.GetCurrentGameModeValue().playerSpecificVariables.unlimitedResources)
		{
			int num = 0;
			// Holdings of different listed items count together, so 2 of one plus 1 of another
			// meets a requirement of 3.
			for (int i = 0; i < items.Count; i++)
			{
				if (!(items[i] == null))
				{
					num += inventory.GetItemCount(items[i].UniqueName);
				}
			}
			SetAmount(num);
		}
		else
		{
			// int.MaxValue makes MeetsRequirements true for any required amount.
			SetAmount(2147483647);
		}
	}

	public void SetRequiredItem(Item_Base item)
	{
		// Only the first item is replaced; any others stay.
		if (items.Count == 0)
		{
			items.Add(item);
		}
		else
		{
			items[0] = item;
		}
		Refresh();
	}

	public void SetRequiredItem(Item_Base[] items)
	{
		// The array overload copies into a new list, while the list overload keeps the caller's
		// list, so later changes to that list show up here.
		this.items = items.ToList();
		Refresh();
	}

	public void SetRequiredItem(List<Item_Base> items)
	{
		this.items = items;
		Refresh();
	}

	public void SetRequiredAmount(int newRequiredAmount)
	{
		requiredAmount = newRequiredAmount;
		Refresh();
	}

	public int GetAmount()
	{
		return amount;
	}

	public void HideText()
	{
		if (labelTextMeshPro != null)
		{
			labelTextMeshPro.gameObject.SetActive(value: false);
		}
		else
		{
			label.gameObject.SetActive(value: false);
		}
	}

	public void ShowText()
	{
		if (labelTextMeshPro != null)
		{
			labelTextMeshPro.gameObject.SetActive(value: true);
		}
		else
		{
			label.gameObject.SetActive(value: true);
		}
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

	public void Show()
	{
		base.gameObject.SetActive(value: true);
	}

	public void SetRadial(float normal)
	{
		if (!(radialImage == null))
		{
			// Giving a fill value also makes a hidden radial visible; Image.fillAmount takes a
			// 0..1 fraction.
			if (!radialImage.gameObject.activeSelf)
			{
				SetRadial(visible: true);
			}
			radialImage.fillAmount = normal;
		}
	}

	public void SetRadial(bool visible)
	{
		if (!(radialImage == null))
		{
			radialImage.gameObject.SetActive(visible);
		}
	}

	public void SetRadial(Sprite sprite)
	{
		radialImage.sprite = sprite;
	}

	private void SetNewSubLength(int length)
	{
		if (subs == null)
		{
			subs = new List<BuildingUI_CostBox_Sub>();
		}
		while (subs.Count < length)
		{
			BuildingUI_CostBox_Sub buildingUI_CostBox_Sub = Object.Instantiate(subPrefab, subParent);
			buildingUI_CostBox_Sub.GetComponent<RectTransform>().localPosition = Vector3.zero;
			subs.Add(buildingUI_CostBox_Sub);
		}
	}

	protected void SetLabel(string text)
	{
		// The TextMeshPro label is used when assigned; otherwise the legacy Text is used.
		if (labelTextMeshPro != null)
		{
			labelTextMeshPro.text = text;
		}
		else
		{
			label.text = text;
		}
	}
}
