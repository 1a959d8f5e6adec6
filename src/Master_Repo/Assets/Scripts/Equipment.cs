using UnityEngine;

public class Equipment : MonoBehaviour
{
    public Item_Base equipableItem;
    public bool sendNetworkInfo = true;
    [HideInInspector]
    public bool isInitialized;

    protected Slot_Equip equippedSlot;
    private Network_Player owner;
    private bool equipped;

    public bool Equipped { get { return equipped; } }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    public virtual void Initialize(Network_Player playerNetwork)
    {
        owner = playerNetwork;
        isInitialized = true;
    }

    public virtual void Equip(Slot_Equip equippedSlot)
    {
        this.equippedSlot = equippedSlot;
        equipped = true;
        SetBackpackSlots(true);
    }

    public virtual void UnEquip()
    {
        equippedSlot = null;
        equipped = false;
        SetBackpackSlots(false);
    }

    public virtual void UpdateEquipment()
    {
    }

    private void SetBackpackSlots(bool state)
    {
        if (owner != null && owner.IsLocalPlayer && equipableItem.settings_equipment.EquipType == EquipSlotType.Backpack)
        {
            owner.Inventory.SetBackpackSlotState(state);
        }
    }
}
