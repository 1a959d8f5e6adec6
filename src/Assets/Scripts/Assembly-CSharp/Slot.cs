/*
 * A UI cell that holds one ItemInstance and shows its sprite, its amount when above one, and a
 * uses bar when the item has more than one max use. Pointer events go to the owning Inventory,
 * which InitializeEventListeners must set first. A slot counts as empty when its instance is null
 * or not Valid.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Slot : MonoBehaviour, IPointerExitHandler, IEventSystemHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
{
	public SlotType slotType = SlotType.Normal;

	public ItemInstance itemInstance;

	public bool locked;

	public Image imageComponent;

	public Text textComponent;

	public Slider sliderComponent;

	public Image sliderFillComponent;

	[HideInInspector]
	public RectTransform rectTransform;

	private Inventory inventory;

	public bool active = true;

	public bool IsEmpty
	{
		get
		{
			if (itemInstance != null)
			{
				return !itemInstance.Valid;
			}
			return true;
		}
	}

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	public void InitializeEventListeners(Inventory inventory)
	{
		this.inventory = inventory;
	}

	protected virtual void Start()
	{
		RefreshComponents();
	}

	private void OnEnable()
	{
		if (sliderComponent != null && sliderComponent.gameObject.activeInHierarchy && IsEmpty)
		{
			sliderComponent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stores a clone, so later changes to the passed instance don't affect this slot.
	/// </summary>
	public virtual void SetItem(ItemInstance newInstance)
	{
		if (newInstance != null)
		{
			itemInstance = newInstance.Clone();
		}
		else
		{
			itemInstance = null;
		}
		RefreshComponents();
	}

	public virtual void SetItem(Item_Base newItem, int amount)
	{
		if (newItem != null)
		{
			itemInstance = new ItemInstance(newItem, amount, newItem.MaxUses, "");
		}
		else
		{
			itemInstance = null;
		}
		RefreshComponents();
	}

	/// <summary>
	/// Adding a different item to an occupied slot changes nothing, apart from the refresh.
	/// </summary>
	public void AddItem(Item_Base newItem, int amount = 1)
	{
		if (!ValidInstance(itemInstance))
		{
			itemInstance = new ItemInstance(newItem, amount, newItem.MaxUses, "");
		}
		else if (itemInstance.UniqueIndex == newItem.UniqueIndex)
		{
			itemInstance.Amount += amount;
		}
		RefreshComponents();
	}

	public void RemoveItem(int amount)
	{
		if (!IsEmpty)
		{
			itemInstance.Amount -= amount;
			if (itemInstance.Amount <= 0)
			{
				SetItem(null);
			}
			else
			{
				RefreshComponents();
			}
		}
	}

	public void SetUses(int numberOfUses)
	{
		if (!IsEmpty)
		{
			int amountOfUsesToAdd = numberOfUses - itemInstance.Uses;
			IncrementUses(amountOfUsesToAdd);
		}
	}

	/// <summary>
	/// Increases are ignored once the item is at max uses. When uses reach zero, one item of the
	/// stack is consumed. Example: Amount 3, Uses 1, add -1 gives Amount 2 with uses reset to max,
	/// and any ItemAfterUse goes into the inventory. For the last item, the slot becomes the
	/// ItemAfterUse or empty, and the player's hotbar is reselected.
	/// </summary>
	public void IncrementUses(int amountOfUsesToAdd, bool addItemAfterUseToInventory = true)
	{
		if (IsEmpty || (itemInstance.HasMaxUses && amountOfUsesToAdd > 0))
		{
			return;
		}
		itemInstance.Uses += amountOfUsesToAdd;
		if (itemInstance.Uses <= 0 && itemInstance.Amount > 0)
		{
			itemInstance.Amount--;
			if (itemInstance.Amount >= 1)
			{
				itemInstance.SetUsesToMax();
				Cost itemAfterUse = itemInstance.settings_consumeable.ItemAfterUse;
				if (addItemAfterUseToInventory && itemAfterUse.item != null)
				{
					inventory.AddItem(itemAfterUse.item.UniqueName, itemAfterUse.amount);
				}
			}
			else
			{
				Cost itemAfterUse2 = itemInstance.settings_consumeable.ItemAfterUse;
				if (addItemAfterUseToInventory && itemAfterUse2.item != null)
				{
					SetItem(itemAfterUse2.item, itemAfterUse2.amount);
				}
				else
				{
					SetItem(null);
				}
				if (inventory is PlayerInventory)
				{
					(inventory as PlayerInventory).hotbar.ReselectCurrentSlot();
				}
			}
		}
		RefreshComponents();
	}

	public int GetMaxStackUses()
	{
		if (IsEmpty)
		{
			return 0;
		}
		// Example: StackSize 10 and MaxUses 5 give 50.
		return itemInstance.baseItem.settings_Inventory.StackSize * itemInstance.baseItem.MaxUses;
	}

	public int GetCurrentTotalUses()
	{
		if (IsEmpty)
		{
			return 0;
		}
		// Every item except the top one counts as full. Example: Uses 3, Amount 4 and MaxUses 10
		// give 3 + 3 × 10 = 33.
		return itemInstance.Uses + (itemInstance.Amount - 1) * itemInstance.baseItem.MaxUses;
	}

	public bool StackIsFull()
	{
		if (IsEmpty)
		{
			return false;
		}
		if (itemInstance.Amount == itemInstance.settings_Inventory.StackSize && itemInstance.HasMaxUses)
		{
			return true;
		}
		return false;
	}

	public void RefreshComponents()
	{
		if (imageComponent != null)
		{
			if (IsEmpty)
			{
				imageComponent.sprite = null;
			}
			else
			{
				imageComponent.sprite = itemInstance.settings_Inventory.Sprite;
			}
			imageComponent.enabled = imageComponent.sprite != null;
		}
		if (!IsEmpty && itemInstance.Amount > 1)
		{
			textComponent.text = itemInstance.Amount.ToString();
		}
		else
		{
			textComponent.text = string.Empty;
		}
		if (!(sliderComponent != null))
		{
			return;
		}
		// Items with one use or fewer show no uses bar; otherwise the fill colour comes from the
		// item's gradient at the normalized uses value.
		if (IsEmpty || itemInstance.baseItem.MaxUses <= 1)
		{
			if (sliderComponent.gameObject.activeInHierarchy)
			{
				sliderComponent.gameObject.SetActive(false);
			}
			return;
		}
		if (!sliderComponent.gameObject.activeInHierarchy)
		{
			sliderComponent.gameObject.SetActive(true);
		}
		sliderComponent.value = itemInstance.NormalizedUses;
		sliderFillComponent.color = itemInstance.baseItem.BarGradient.Evaluate(sliderComponent.value);
	}

	public void Reset()
	{
		SetItem(null);
		RefreshComponents();
	}

	public Item_Base GetItemBase()
	{
		if (!ValidInstance(itemInstance))
		{
			return null;
		}
		return itemInstance.baseItem;
	}

	public bool HasValidItemInstance()
	{
		return ValidInstance(itemInstance);
	}

	protected bool ValidInstance(ItemInstance instance)
	{
		if (instance == null)
		{
			return false;
		}
		if (!instance.Valid)
		{
			return false;
		}
		return true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		inventory.HoverExit(this, eventData);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		inventory.HoverEnter(this, eventData);
	}

	/// <summary>
	/// Shift on press does a shift-move. Without shift, MoveItem runs on both press and release,
	/// and every unlocked release ends with ResetMoveSlots. Locked slots ignore pointer presses.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!locked)
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				inventory.ShiftMoveItem(this, eventData);
			}
			else
			{
				inventory.MoveItem(this, eventData);
			}
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (locked)
		{
			return;
		}
		if (!Input.GetKey(KeyCode.LeftShift))
		{
			inventory.MoveItem(this, eventData);
		}
		inventory.ResetMoveSlots();
	}
}
