using Steamworks;
using UnityEngine;

[RequireComponent(typeof(RaycastInteractable))]
public class Bed : Block, IRaycastable
{
    [SerializeField]
    private AttachPlayer attachPlayer;

    private Network_Player sleepingPlayer;
    private CanvasHelper canvas;

    public bool Busy { get { return sleepingPlayer != null; } }

    protected override void Start()
    {
        base.Start();
        BedManager.allBeds.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (sleepingPlayer != null)
        {
            sleepingPlayer.BedComponent.StopSleep();
        }
        BedManager.allBeds.Remove(this);
    }

    public void OnIsRayed()
    {
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
        }
        Network_Player localPlayer = ComponentManager<Network_Player>.Value;
        if (Busy || CanvasHelper.ActiveMenu != MenuType.None || PlayerItemManager.IsBusy || !Helper.LocalPlayerIsWithinDistance(transform.position, Player.UseDistance))
        {
            canvas.displayTextManager.HideDisplayTexts();
            return;
        }

        canvas.displayTextManager.ShowText(Helper.GetTerm("Game/Sleep", true), MyInput.Keybinds["Interact"].MainKey);
        if (MyInput.GetButtonDown("Interact"))
        {
            canvas.displayTextManager.HideDisplayTexts();
            if (localPlayer.BedComponent.Sleep(this))
            {
                SendToOthers(localPlayer, new Message_Bed_Enter(Messages.Bed_Enter, localPlayer, ObjectIndex));
            }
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

    public void AttachPlayer(Network_Player player)
    {
        sleepingPlayer = player;
        player.BedComponent.Sleeping = true;
        attachPlayer.StartCarryingPlayer(player);
    }

    public void DettachPlayer()
    {
        if (sleepingPlayer == null)
        {
            return;
        }
        sleepingPlayer.BedComponent.Sleeping = false;
        attachPlayer.StopCarryingPlayer(true);
        sleepingPlayer.BedComponent.CurrentBed = null;
        sleepingPlayer = null;
    }

    public void HandleAsleep()
    {
        if (canvas == null)
        {
            canvas = ComponentManager<CanvasHelper>.Value;
        }
        canvas.displayTextManager.ShowText(Helper.GetTerm("Game/WakeUp", true), MyInput.Keybinds["Jump"].MainKey);
        if (CanvasHelper.ActiveMenu == MenuType.None && (MyInput.GetButtonDown("Jump") || MyInput.GetButtonDown("Interact")))
        {
            Network_Player player = sleepingPlayer;
            canvas.displayTextManager.HideDisplayTexts();
            player.BedComponent.StopSleep();
            SendToOthers(player, new Message_NetworkBehaviour(Messages.Bed_Exit, player));
        }
    }

    private void SendToOthers(Network_Player player, Message message)
    {
        if (Dravelin_Network.IsHost)
        {
            player.Network.RPC(message, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            player.SendP2P(message, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }
}
