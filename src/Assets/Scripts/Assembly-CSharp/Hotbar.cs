using UnityEngine;

public class Hotbar : MonoBehaviour
{
	[HideInInspector]
	public Network_Player playerNetwork;

	[SerializeField]
	private RectTransform selectionMarker;

	private Slot[] hotSlots;

	private PlayerInventory playerInventory;

	private int selectedSlotIndex;

	private Item_Base selectedItem;

	private void Awake()
	{
		hotSlots = GetComponentsInChildren<Slot>(true);
	}

	private void Update()
	{
		if (playerNetwork == null)
		{
			playerNetwork = ComponentManager<Network_Player>.Value;
			playerInventory = ComponentManager<PlayerInventory>.Value;
			if (playerNetwork == null || playerInventory == null)
			{
				return;
			}
			ReselectCurrentSlot();
		}

		if (CanvasHelper.ActiveMenu == MenuType.None && !PlayerItemManager.IsBusy)
		{
			for (int i = 0; i < hotSlots.Length && i < 10; i++)
			{
				if (Input.GetKeyDown(i == 9 ? KeyCode.Alpha0 : KeyCode.Alpha1 + i))
				{
					SelectHotslot(i);
				}
			}
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			if (scroll != 0f && hotSlots.Length > 0)
			{
				SelectHotslot((selectedSlotIndex + (scroll < 0f ? 1 : hotSlots.Length - 1)) % hotSlots.Length);
			}
		}

		if (!PlayerItemManager.IsBusy && playerInventory.GetSlot(selectedSlotIndex).GetItemBase() != selectedItem)
		{
			ReselectCurrentSlot();
		}
	}

	public int GetSelectedSlotIndex()
	{
		return selectedSlotIndex;
	}

	public bool IsSelectedHotSlot(Slot slot)
	{
		return slot != null && hotSlots[selectedSlotIndex] == slot;
	}

	public bool ContainsSlot(Slot slot)
	{
		return System.Array.IndexOf(hotSlots, slot) >= 0;
	}

	public void ReselectCurrentSlot()
	{
		SelectHotslot(selectedSlotIndex);
	}

	private void SelectHotslot(int index)
	{
		selectedSlotIndex = index;
		Slot slot = hotSlots[index];
		selectedItem = slot.GetItemBase();
		if (selectionMarker != null)
		{
			selectionMarker.position = slot.transform.position;
		}
		if (playerNetwork != null)
		{
			playerNetwork.PlayerItemManager.SelectUsable(selectedItem);
		}
	}
}
