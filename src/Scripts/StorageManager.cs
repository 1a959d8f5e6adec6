using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class StorageManager : MonoBehaviour_Network
{
    public static List<Storage_Small> allStorages = new List<Storage_Small>();

    private Network_Player playerNetwork;

    private Storage_Small currentStorage;

    private void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    private void Update()
    {
        if (playerNetwork == null || !playerNetwork.IsLocalPlayer || currentStorage == null || !currentStorage.IsOpen)
        {
            return;
        }
        if ((MyInput.GetButtonDown("Interact") && currentStorage.CanCloseWithUseButton) || MyInput.GetButtonDown("Cancel") || MyInput.GetButtonDown("Inventory"))
        {
            Message_Storage message = new Message_Storage(Messages.StorageManager_Close, this, currentStorage);
            if (Dravelin_Network.IsHost)
            {
                playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                CloseStorage(currentStorage);
            }
            else
            {
                playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void OpenStorage(Storage_Small storage)
    {
        currentStorage = storage;
        storage.Open(playerNetwork);
        if (playerNetwork != null && playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Inventory.secondInventory = storage.GetInventoryReference();
            storage.GetInventoryReference().secondInventory = playerNetwork.Inventory;
        }
    }

    public void CloseStorage(Storage_Small storage)
    {
        if (currentStorage == storage)
        {
            currentStorage = null;
        }
        storage.Close(playerNetwork);
        if (playerNetwork != null && playerNetwork.IsLocalPlayer)
        {
            playerNetwork.Inventory.secondInventory = null;
        }
    }

    private static Storage_Small GetStorageByObjectIndex(uint objectIndex)
    {
        return allStorages.Find(storage => storage != null && storage.ObjectIndex == objectIndex);
    }

    public override void Serialize_Create()
    {
        AddMessage(new Message_StorageManager_Create(Messages.StorageManager_Create, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.StorageManager_Create:
                foreach (RGD_Storage rgdStorage in (msg as Message_StorageManager_Create).rgdStorages)
                {
                    Storage_Small storage = GetStorageByObjectIndex(rgdStorage.storageObjectIndex);
                    if (storage != null)
                    {
                        rgdStorage.RestoreInventory(storage.GetInventoryReference());
                    }
                }
                return false;
            case Messages.StorageManager_Open:
            {
                Storage_Small storage = GetStorageByObjectIndex((msg as Message_Storage).storageObjectIndex);
                if (storage == null || (Dravelin_Network.IsHost && storage.IsOpen))
                {
                    return false;
                }
                OpenStorage(storage);
                return true;
            }
            case Messages.StorageManager_Close:
            {
                Message_Storage closeMessage = msg as Message_Storage;
                Storage_Small storage = GetStorageByObjectIndex(closeMessage.storageObjectIndex);
                if (storage == null)
                {
                    return false;
                }
                if (!playerNetwork.IsLocalPlayer)
                {
                    Inventory inventory = storage.GetInventoryReference();
                    for (int i = 0; i < closeMessage.slots.Length && i < inventory.allSlots.Count; i++)
                    {
                        closeMessage.slots[i].RestoreSlot(inventory.allSlots[i]);
                    }
                }
                CloseStorage(storage);
                return true;
            }
        }
        return base.Deserialize(msg, remoteID);
    }
}

[Serializable]
public class Message_StorageManager_Create : Message_NetworkBehaviour
{
    public List<RGD_Storage> rgdStorages = new List<RGD_Storage>();

    public Message_StorageManager_Create(Messages type, MonoBehaviour_Network behaviour) : base(type, behaviour)
    {
        foreach (Storage_Small storage in StorageManager.allStorages)
        {
            if (storage != null && storage.IsValidSerialization())
            {
                rgdStorages.Add(new RGD_Storage(RGDType.Block_Storage, storage, storage.ObjectIndex, storage.GetInventoryReference(), storage.IsOpen));
            }
        }
    }
}
