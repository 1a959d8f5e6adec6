/*
 * Extends DamageBox so that a local hit is also reported over the network as a DamageBox_Hit
 * message carrying the tracked object's index and the player's Steam ID. The host broadcasts this
 * message to the other peers, and a client sends it to the host.
 */
using Steamworks;
using UnityEngine;

public class DamageBox_Networked : DamageBox
{
    public MonoBehaviour_ID_Network trackedVia;

    protected override bool HandleDamagePlayer(Network_Player player)
    {
        // The base returns true even when the respawn window or peaceful mode skipped the damage,
        // so the message is sent in those cases too; without trackedVia the base effects still
        // happen, but false is returned.
        if (player.IsLocalPlayer && base.HandleDamagePlayer(player))
        {
            if (trackedVia != null)
            {
                SendMessageNetworkedHit(player);

                return true;
            }
        }
        return false;
    }

    void SendMessageNetworkedHit(Network_Player entity)
    {
        // A fallback in case a hit arrives before Start has fetched the network.
        if (network == null)
            network = ComponentManager<Dravelin_Network>.Value;

        Message_NetworkBehaviour_ID_SteamID message = new Message_NetworkBehaviour_ID_SteamID(Messages.DamageBox_Hit, network.NetworkIDManager, trackedVia.ObjectIndex, entity.steamID);

        if (Dravelin_Network.IsHost)
        {
            network.RPC(message, Target.Other, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, message, Steamworks.EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

}
