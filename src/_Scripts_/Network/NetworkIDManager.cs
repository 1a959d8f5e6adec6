using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

public class NetworkIDManager : MonoBehaviour_Network, SceneEventInterface
{
    private static readonly Dictionary<Type, List<MonoBehaviour_ID_Network>> networkIDs = new Dictionary<Type, List<MonoBehaviour_ID_Network>>();
    private static readonly List<MonoBehaviour_NetworkTick> networkTickIDs = new List<MonoBehaviour_NetworkTick>();

    #region Registry

    public static void AddNetworkID(MonoBehaviour_ID_Network id, Type type = null)
    {
        type = type ?? id.GetType();
        List<MonoBehaviour_ID_Network> ids;
        if (!networkIDs.TryGetValue(type, out ids))
        {
            ids = new List<MonoBehaviour_ID_Network>();
            networkIDs.Add(type, ids);
        }
        ids.AddUniqueOnly(id);

        if (id is MonoBehaviour_NetworkTick tick)
        {
            networkTickIDs.AddUniqueOnly(tick);
        }
    }

    public static void RemoveNetworkID(MonoBehaviour_ID_Network id, Type type = null)
    {
        List<MonoBehaviour_ID_Network> ids;
        if (networkIDs.TryGetValue(type ?? id.GetType(), out ids))
        {
            ids.Remove(id);
        }
    }

    public static void RemoveNetworkTickID(MonoBehaviour_NetworkTick id)
    {
        networkTickIDs.Remove(id);
    }

    public static T GetNetworkIDFromObjectIndex<T>(uint objectIndex) where T : MonoBehaviour_ID_Network
    {
        return (T)GetNetworkIDs(objectIndex).FirstOrDefault(id => id is T);
    }

    private static IEnumerable<MonoBehaviour_ID_Network> GetNetworkIDs(uint objectIndex)
    {
        return networkIDs.Values.SelectMany(ids => ids).Where(id => id != null && id.ObjectIndex == objectIndex).Distinct();
    }

    public static void SendIDBehaviourDead(uint objectIndex, Type type, bool removeInstantly)
    {
        Dravelin_Network network = ComponentManager<Dravelin_Network>.Value;
        NetworkIDManager manager = network.NetworkIDManager;
        Message_SetIDBehaviourDead msg = new Message_SetIDBehaviourDead(Messages.SetIDBehaviourDead, manager, objectIndex, type, removeInstantly);

        if (Dravelin_Network.IsHost)
        {
            manager.Deserialize(msg, network.LocalSteamID);
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    #endregion

    private void Awake()
    {
        ComponentManager<NetworkIDManager>.Value = this;
    }

    private void Start()
    {
        if (Dravelin_Network.IsHost)
        {
            NetworkUpdateManager.SetIndexForBehaviour(this);
            NetworkUpdateManager.AddBehaviour(this);
        }
    }

    private void Update()
    {
        if (networkTickIDs.Any(tick => tick != null && tick.IsDirty && !tick.IsKilled))
        {
            SetDirty();
        }
    }

    void SceneEventInterface.OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.LeaveGame)
        {
            networkIDs.Clear();
            networkTickIDs.Clear();
        }
    }

    #region Serialization

    public override void Serialize_Create()
    {
        AddMessage(new Message_NetworkBehaviour(Messages.CreateNetworkIDManager, this));

        foreach (MonoBehaviour_ID_Network id in networkIDs.Values.SelectMany(ids => ids).Where(id => id != null).Distinct().ToList())
        {
            List<Message_NetworkBehaviour> msgs = new List<Message_NetworkBehaviour>();
            id.Serialize_CreateFromIDManager(msgs);
            AddMessage(msgs);
        }
    }

    public override void Serialize_Update()
    {
        networkTickIDs.RemoveAll(tick => tick == null);

        foreach (MonoBehaviour_NetworkTick tick in networkTickIDs.ToList())
        {
            if (tick.IsDirty && !tick.IsKilled)
            {
                tick.Serialize_Update();
                MessagesStack.AddRange(tick.MessagesStack);
                tick.Clean();
            }
        }
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Message_SetIDBehaviourDead msgDead = msg as Message_SetIDBehaviourDead;
        if (msgDead != null)
        {
            MonoBehaviour_ID_Network dead = GetNetworkIDs(msgDead.NetworkID_ObjectIndex).FirstOrDefault(id => msgDead.BehaviourType.IsInstanceOfType(id));
            return dead != null && dead.Deserialize(msg, remoteID);
        }

        Message_NetworkBehaviour_ID msgID = msg as Message_NetworkBehaviour_ID;
        if (msgID == null)
        {
            return false;
        }

        bool relay = false;
        foreach (MonoBehaviour_ID_Network id in GetNetworkIDs(msgID.NetworkID_ObjectIndex).ToList())
        {
            relay |= id.Deserialize(msg, remoteID);
        }
        return relay;
    }

    #endregion
}
