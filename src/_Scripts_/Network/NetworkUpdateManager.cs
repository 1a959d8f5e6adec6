using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public class NetworkUpdateManager : MonoBehaviour, SceneEventInterface
{
    public static Dictionary<uint, MonoBehaviour_Network> NetworkedBehaviours = new Dictionary<uint, MonoBehaviour_Network>();

    private static uint behaviourIndexCounter;

    private Dravelin_Network network;

    #region Behaviours

    public static uint GetUniqueBehaviourIndex()
    {
        do
        {
            behaviourIndexCounter++;
        }
        while (NetworkedBehaviours.ContainsKey(behaviourIndexCounter));

        return behaviourIndexCounter;
    }

    public static void SetIndexForBehaviour(MonoBehaviour_Network behaviour)
    {
        behaviour.ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
        behaviour.BehaviourIndex = GetUniqueBehaviourIndex();
    }

    public static void AddBehaviour(MonoBehaviour_Network behaviour)
    {
        NetworkedBehaviours[behaviour.BehaviourIndex] = behaviour;
    }

    public static void RemoveBehaviour(MonoBehaviour_Network behaviour)
    {
        MonoBehaviour_Network registered;
        if (NetworkedBehaviours.TryGetValue(behaviour.BehaviourIndex, out registered) && registered == behaviour)
        {
            NetworkedBehaviours.Remove(behaviour.BehaviourIndex);
        }
    }

    public static void SetBehaviourDead(MonoBehaviour_Network behaviour)
    {
        behaviour.Kill();
    }

    #endregion

    #region Receiving

    public static void Deserialize(Packet_Multiple packet, CSteamID remoteID)
    {
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;

        foreach (Message message in packet.messages)
        {
            Message_NetworkBehaviour msg = message as Message_NetworkBehaviour;
            MonoBehaviour_Network behaviour;
            if (msg == null || !NetworkedBehaviours.TryGetValue(msg.BehaviourIndex, out behaviour) || behaviour == null)
            {
                continue;
            }

            if (behaviour.Deserialize(msg, remoteID) && Dravelin_Network.IsHost)
            {
                network.RPC(msg, Target.Other, packet.SendType, NetworkChannel.Channel_Game);
            }
        }
    }

    #endregion

    #region Sending

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
    }

    private void LateUpdate()
    {
        if (network == null || !network.IsConnectedToHost)
        {
            return;
        }

        List<Message> updates = new List<Message>();

        foreach (MonoBehaviour_Network behaviour in NetworkedBehaviours.Values.ToList())
        {
            if (behaviour == null || !behaviour.IsDirty || behaviour.IsKilled)
            {
                continue;
            }

            behaviour.Serialize_Update();
            updates.AddRange(behaviour.MessagesStack);
            behaviour.Clean();
        }

        if (updates.Count == 0)
        {
            return;
        }

        if (Dravelin_Network.IsHost)
        {
            network.RPC(updates, Target.Other, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, updates, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
        }
    }

    #endregion

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.LeaveGame)
        {
            NetworkedBehaviours.Clear();
            behaviourIndexCounter = 0;
        }
    }
}
