using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

public class PlantManager : MonoBehaviour_Network
{
    public static List<Cropplot> allCropplots = new List<Cropplot>();

    [SerializeField]
    private Plant[] plantPrefabs;

    private Network_Player playerNetwork;

    private void Start()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    public bool CanPlant(Item_Base seed)
    {
        return GetPlantPrefab(seed) != null;
    }

    private Plant GetPlantPrefab(Item_Base seed)
    {
        return Array.Find(plantPrefabs, plant => seed != null && plant.item.UniqueIndex == seed.UniqueIndex);
    }

    public void PlantSeed(PlantationSlot slot, Item_Base seed)
    {
        Plant plant = Instantiate(GetPlantPrefab(seed), slot.transform);
        plant.transform.localPosition = Vector3.zero;
        plant.transform.localRotation = Quaternion.identity;
        plant.slot = slot;
        slot.plant = plant;
        slot.busy = true;
    }

    public bool Harvest(Plant plant, bool pickupItems)
    {
        if (plant == null)
        {
            return false;
        }
        if (pickupItems && playerNetwork != null && playerNetwork.IsLocalPlayer)
        {
            foreach (Cost cost in plant.yieldItems)
            {
                playerNetwork.Inventory.AddItem(cost.item.UniqueName, cost.amount);
            }
        }
        plant.slot.busy = false;
        plant.slot.plant = null;
        Destroy(plant.gameObject);
        return true;
    }

    private static PlantationSlot GetSlot(uint cropplotObjectIndex, int slotIndex)
    {
        Cropplot cropplot = allCropplots.Find(c => c != null && c.ObjectIndex == cropplotObjectIndex);
        return (cropplot != null && slotIndex >= 0 && slotIndex < cropplot.plantationSlots.Count) ? cropplot.plantationSlots[slotIndex] : null;
    }

    public override void Serialize_Create()
    {
        AddMessage(new Message_PlantManager_Create(Messages.PlantManagerCreate, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        switch (msg.Type)
        {
            case Messages.PlantManagerCreate:
                foreach (RGD_Cropplot rgdCropplot in (msg as Message_PlantManager_Create).rgdCropplots)
                {
                    Cropplot cropplot = allCropplots.Find(c => c != null && c.ObjectIndex == rgdCropplot.cropplotObjectIndex);
                    if (cropplot != null)
                    {
                        rgdCropplot.RestoreCropplot(cropplot);
                    }
                }
                return false;
            case Messages.PlantManager_HarvestPlant:
            {
                Message_HarvestPlant harvestMessage = msg as Message_HarvestPlant;
                PlantationSlot slot = GetSlot(harvestMessage.cropplotObjectIndex, harvestMessage.slotIndex);
                if (slot == null || !slot.busy || (Dravelin_Network.IsHost && harvestMessage.pickupItems && !slot.plant.FullyGrown()))
                {
                    return false;
                }
                return Harvest(slot.plant, harvestMessage.pickupItems);
            }
            case Messages.PlantManager_Plant:
            {
                Message_PlantManager_Plant plantMessage = msg as Message_PlantManager_Plant;
                PlantationSlot slot = GetSlot(plantMessage.cropplotObjectIndex, plantMessage.slotIndex);
                Item_Base seed = ItemManager.GetItemByIndex(plantMessage.seedItemIndex);
                if (slot == null || slot.busy || !CanPlant(seed))
                {
                    return false;
                }
                PlantSeed(slot, seed);
                if (playerNetwork.IsLocalPlayer)
                {
                    playerNetwork.Inventory.RemoveItem(seed.UniqueName, 1);
                }
                return true;
            }
        }
        return base.Deserialize(msg, remoteID);
    }
}

[Serializable]
public class Message_PlantManager_Plant : Message_NetworkBehaviour
{
    public uint cropplotObjectIndex;

    public int slotIndex;

    public int seedItemIndex;

    public Message_PlantManager_Plant(Messages type, MonoBehaviour_Network behaviour, PlantationSlot slot, Item_Base seed) : base(type, behaviour)
    {
        this.cropplotObjectIndex = slot.cropplot.ObjectIndex;
        this.slotIndex = slot.cropplot.plantationSlots.IndexOf(slot);
        this.seedItemIndex = seed.UniqueIndex;
    }
}

[Serializable]
public class Message_PlantManager_Create : Message_NetworkBehaviour
{
    public List<RGD_Cropplot> rgdCropplots = new List<RGD_Cropplot>();

    public Message_PlantManager_Create(Messages type, MonoBehaviour_Network behaviour) : base(type, behaviour)
    {
        foreach (Cropplot cropplot in PlantManager.allCropplots)
        {
            Block block = cropplot.GetComponent<Block>();
            if (block != null && block.IsValidSerialization())
            {
                rgdCropplots.Add(new RGD_Cropplot(block, cropplot));
            }
        }
    }
}
