/*
 * Manages every Equipment component under the player. The array built in Awake doubles as the
 * index space used in network messages, so an index only names the same piece on another peer when
 * that peer's hierarchy yields the same order. Local Equip and UnEquip calls act on the piece and
 * then broadcast its index, with the host sending an RPC to others and a client using SendP2P.
 * Received messages go through the bounds-checked EquipItemNetwork and UnEquipItemNetwork, and the
 * create message replays a snapshot of all equipped indexes. Per-frame updates run only for the
 * local player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEquipment : MonoBehaviour
{
    [SerializeField] private Network_Player playerNetwork;
    private Equipment[] equipment;

    private void Awake()
    {
        // GetComponentsInChildren without includeInactive skips components on inactive objects, so
        // only those active at Awake receive indexes.
        equipment = GetComponentsInChildren<Equipment>();
    }

    private void Start()
    {
        foreach (Equipment equipment in equipment)
        {
            // Start runs after every Awake, so each piece has done its own Awake setup before it
            // is initialized with this player.
            equipment.Initialize(playerNetwork);
        }
    }

    private void Update()
    {
        // Only the owning client ticks its equipment, so per-frame effects such as headlight
        // durability run once, on that client.
        if (playerNetwork.IsLocalPlayer)
        {
            for (int i = 0; i < equipment.Length; i++)
            {
                if (equipment[i].Equipped)
                {
                    equipment[i].UpdateEquipment();
                }
            }
        }
    }

    #region General

    public void Equip(ItemInstance item, Slot_Equip slot)
    {
        int index = -1;
        // When the item matches no piece, the result is null with index -1, and nothing is
        // equipped or sent.
        Equipment equipment = GetEquipmentFromBaseItem(item.baseItem, ref index);
        if (equipment != null)
        {
            equipment.Equip(slot);
            // Pieces with sendNetworkInfo off change only locally, and other players never see
            // them.
            if (equipment.sendNetworkInfo)
            {
                Message_Equipment msg = new Message_Equipment(Messages.Equipment_Equip, playerNetwork, playerNetwork.steamID, index);
                if (Dravelin_Network.IsHost)
                {
                    playerNetwork.Network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
                else
                {
                    playerNetwork.SendP2P(msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
    }

    public void UnEquip(ItemInstance item)
    {
        int index = -1;
        Equipment equipment = GetEquipmentFromBaseItem(item.baseItem, ref index);
        if (equipment != null)
        {
            equipment.UnEquip();
            if (equipment.sendNetworkInfo)
            {
                Message_Equipment msg = new Message_Equipment(Messages.Equipment_UnEquip, playerNetwork, playerNetwork.steamID, index);
                if (Dravelin_Network.IsHost)
                {
                    playerNetwork.Network.RPC(msg, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
                else
                {
                    playerNetwork.SendP2P(msg, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                }
            }
        }
    }

    public bool EquipItemNetwork(int equipmentIndex)
    {
        // Indexes come from the network, so out-of-range values are rejected instead of throwing.
        if (equipmentIndex < 0 || equipmentIndex >= this.equipment.Length) { return false; }
        Equipment equipment = this.equipment[equipmentIndex];
        // A duplicate equip message is ignored and reported as false, so Equip never runs twice on
        // a piece.
        if (equipment == null || equipment.Equipped) { return false; }

        // This covers a message handled before Start has initialized the piece.
        if (!equipment.isInitialized)
        {
            equipment.Initialize(playerNetwork);
        }

        // Remote copies are equipped with no inventory slot; Equipment_HeadLight, for one, checks
        // equippedSlot for null before it touches durability.
        equipment.Equip(null);
        return true;
    }

    public bool UnEquipItemNetwork(int equipmentIndex)
    {
        if (equipmentIndex < 0 || equipmentIndex >= this.equipment.Length) { return false; }
        Equipment equipment = this.equipment[equipmentIndex];
        if (equipment == null || !equipment.Equipped) { return false; }
        equipment.UnEquip();
        return true;
    }

    /// <summary>
    /// Indexes are returned in ascending array order and form the payload of
    /// Message_Equipment_Create.
    /// </summary>
    public List<int> GetEquipedIndexes()
    {
        List<int> result = new List<int>();
        for (int i = 0; i < equipment.Length; i++)
        {
            if (equipment[i].Equipped)
            {
                result.Add(i);
            }
        }
        return result;
    }

    public void HandleCreateMessage(Message_Equipment_Create msg)
    {
        // Return values are ignored, so invalid or already-equipped indexes in the snapshot are
        // skipped.
        for (int i = 0; i < msg.equipedIndexes.Length; i++)
        {
            EquipItemNetwork(msg.equipedIndexes[i]);
        }
    }

    public bool HasBackpackEquipped()
    {
        foreach (Equipment equipment in equipment)
        {
            if (equipment.Equipped && equipment.equipableItem.settings_equipment.EquipType == EquipSlotType.Backpack)
            {
                return true;
            }
        }
        return false;
    }

    public void SetAllEquipmentModelVisible(bool visible)
    {
        // Only pieces that are currently equipped are shown or hidden; hats and helmets also
        // switch the hair through their overrides.
        foreach(Equipment_Model model in equipment)
        {
            if(model != null && model.Equipped)
            {
                model.SetModelState(visible);
            }
        }
    }

    #endregion

    private Equipment GetEquipmentFromBaseItem(Item_Base item, ref int index)
    {
        for (int i = 0; i < equipment.Length; i++)
        {
            // The first piece whose equipable item has the same UniqueIndex wins, and its array
            // position becomes the network index.
            if (equipment[i].equipableItem.UniqueIndex == item.UniqueIndex)
            {
                index = i;
                return equipment[i];
            }
        }
        // On no match, index is set back to -1 whatever value the caller passed in.
        index = -1;
        return null;
    }
}

[System.Serializable]
public class Message_Equipment_Create : Message_NetworkBehaviour
{
    /// <summary>
    /// The array is filled when the message is constructed, so it reflects what was equipped at
    /// that moment and not when it is handled.
    /// </summary>
    public int[] equipedIndexes;

    public Message_Equipment_Create(Messages type, MonoBehaviour_Network behaviour, PlayerEquipment playerEquipment) : base(type, behaviour)
    {
        equipedIndexes = playerEquipment.GetEquipedIndexes().ToArray();
    }
}

[System.Serializable]
public class Message_Equipment : Message_NetworkBehaviour_SteamID
{
    /// <summary>
    /// This is a position in the receiver's PlayerEquipment array, not an item id.
    /// </summary>
    public int equipmentIndex;
    public Message_Equipment(Messages type, MonoBehaviour_Network behaviour, Steamworks.CSteamID steamID, int equipmentIndex) : base(type, behaviour, steamID)
    {
        this.equipmentIndex = equipmentIndex;
    }
}
