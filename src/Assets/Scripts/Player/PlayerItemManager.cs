using Steamworks;
using UnityEngine;

public class PlayerItemManager : MonoBehaviour
{
    public static bool IsBusy;

    public UseItemController useItemController;

    private Network_Player playerNetwork;

    private void Awake()
    {
        playerNetwork = GetComponentInParent<Network_Player>();
    }

    private void Start()
    {
        if (playerNetwork.IsLocalPlayer)
        {
            IsBusy = false;
        }
    }

    private void Update()
    {
        if (!playerNetwork.IsLocalPlayer || IsBusy || CanvasHelper.ActiveMenu != MenuType.None || !MyInput.GetButtonDown("LMB"))
        {
            return;
        }

        Slot slot = playerNetwork.Inventory.GetSelectedHotbarSlot();
        if (slot == null || slot.IsEmpty)
        {
            return;
        }

        Item_Base item = slot.itemInstance.baseItem;
        ItemInstance_Consumeable consumeable = item.settings_consumeable;
        if (consumeable.HungerYield == 0f && consumeable.ThirstYield == 0f && consumeable.BonusHungerYield == 0f && consumeable.BonusThirstYield == 0f)
        {
            return;
        }

        playerNetwork.Stats.Consume(item);
        slot.IncrementUses(-1);
        playerNetwork.Animator.SetAnimation(PlayerAnimation.Trigger_ItemHitTrigger);

        Message_Consume message = new Message_Consume(Messages.Consume, playerNetwork, item.UniqueIndex);
        if (Dravelin_Network.IsHost)
        {
            playerNetwork.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            playerNetwork.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public static bool ShouldItBeBusy()
    {
        Network_Player player = ComponentManager<Network_Player>.Value;
        return CanvasHelper.ActiveMenu != MenuType.None || (player != null && (player.PlayerScript.IsDead || player.RessurectComponent.IsCarrying || player.BedComponent.Sleeping));
    }

    public void SelectUsable(Item_Base item)
    {
        useItemController.Select(item);
        playerNetwork.Animator.ReselectAnimation();
    }

    public void HideItemInHand()
    {
        SelectUsable(null);
    }
}
