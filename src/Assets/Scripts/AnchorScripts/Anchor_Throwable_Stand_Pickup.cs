using Steamworks;
using UnityEngine;

public class Anchor_Throwable_Stand_Pickup : MonoBehaviour, IRaycastable
{
    [SerializeField]
    private Anchor_Throwable_Stand stand;

    public void OnIsRayed()
    {
        DisplayTextManager displayTextManager = ComponentManager<DisplayTextManager>.Value;
        Network_Player player = ComponentManager<Network_Player>.Value;
        if (stand.IsBusy() || stand.HasThrownAnchor || PlayerItemManager.IsBusy || CanvasHelper.ActiveMenu != MenuType.None || !Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance))
        {
            displayTextManager.HideDisplayTexts();
            return;
        }
        displayTextManager.ShowText(Helper.GetTerm("Game/PickUp"), MyInput.Keybinds["Interact"].MainKey);
        if (MyInput.GetButtonDown("Interact"))
        {
            displayTextManager.HideDisplayTexts();
            Message_NetworkBehaviour_SteamID message = new Message_NetworkBehaviour_SteamID(Messages.ConnectThrowableAnchorStand, stand, player.steamID);
            if (Dravelin_Network.IsHost)
            {
                player.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
                stand.ConnectStandWithThrowable(player);
            }
            else
            {
                player.Network.SendP2P(player.Network.HostID, message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
        }
    }

    public void OnRayEnter()
    {
    }

    public void OnRayExit()
    {
        ComponentManager<DisplayTextManager>.Value.HideDisplayTexts();
    }
}
