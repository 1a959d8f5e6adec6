using Steamworks;
using UnityEngine;

public class PlantationSlot : MonoBehaviour, IRaycastable
{
    [HideInInspector]
    public bool busy;

    [HideInInspector]
    public Plant plant;

    [HideInInspector]
    public Cropplot cropplot;

    private CanvasHelper canvas;

    public void OnIsRayed()
    {
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
        }
        Network_Player player = ComponentManager<Network_Player>.Value;
        if (CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(base.transform.position, Player.UseDistance))
        {
            canvas.displayTextManager.HideDisplayTexts();
            return;
        }
        Message_NetworkBehaviour message = null;
        if (busy && plant.FullyGrown())
        {
            canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Harvest", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
            if (MyInput.GetButtonDown("Interact"))
            {
                message = new Message_HarvestPlant(Messages.PlantManager_HarvestPlant, player.PlantManager, plant, true);
            }
        }
        else
        {
            ItemInstance handItem = player.Inventory.GetSelectedHotbarItem();
            if (busy || handItem == null || !player.PlantManager.CanPlant(handItem.baseItem))
            {
                canvas.displayTextManager.HideDisplayTexts();
                return;
            }
            canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Plant", false), MyInput.Keybinds["Interact"].MainKey, 0, 0, true);
            if (MyInput.GetButtonDown("Interact"))
            {
                message = new Message_PlantManager_Plant(Messages.PlantManager_Plant, player.PlantManager, this, handItem.baseItem);
            }
        }
        if (message == null)
        {
            return;
        }
        canvas.displayTextManager.HideDisplayTexts();
        if (Dravelin_Network.IsHost)
        {
            if (player.PlantManager.Deserialize(message, player.steamID))
            {
                player.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
        else
        {
            player.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        if (canvas != null)
        {
            canvas.displayTextManager.HideDisplayTexts();
        }
    }
}
