using Steamworks;
using UnityEngine;
using UnityEngine.AzureSky;

public class Network_Host : MonoBehaviour_Network
{
    public AzureSkyController skyController;
    public WorldShiftManager worldShiftManager;

    [SerializeField] private PickupItem droppedItemPrefab;

    private Dravelin_Network network;

    private void Awake()
    {
        ComponentManager<Network_Host>.Value = this;
        ComponentManager<AzureSkyController>.Value = skyController;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        network.hostNetwork = this;

        if (Dravelin_Network.IsHost)
        {
            NetworkUpdateManager.SetIndexForBehaviour(this);
            NetworkUpdateManager.AddBehaviour(this);
            InvokeRepeating("SendRaft", 0.1f, 0.1f);
        }
    }

    private void SendRaft()
    {
        network.RPC(new Message_Raft(Messages.Raft_Update, ComponentManager<Raft>.Value), Target.Other, EP2PSend.k_EP2PSendUnreliable, NetworkChannel.Channel_Game);
    }

    public void DamageEntity(Network_Entity entity, Transform hitTransform, float damage, Vector3 hitPoint, Vector3 hitNormal = default(Vector3), EntityType damageInflictorEntityType = EntityType.None, SO_Buff buffAsset = null)
    {
        Message_NetworkEntity_Damage msg = new Message_NetworkEntity_Damage(Messages.DamageEntity, this, entity, damage, hitPoint, hitNormal, damageInflictorEntityType, buffAsset);

        if (Dravelin_Network.IsHost)
        {
            entity.Damage(damage, hitPoint, hitNormal, damageInflictorEntityType, buffAsset);
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    public void DropItem(ItemInstance item, Vector3 position, bool parentedToRaft)
    {
        if (parentedToRaft)
        {
            position = GameManager.Singleton.lockedPivot.InverseTransformPoint(position);
        }
        Message_DropItem msg = new Message_DropItem(Messages.DropItem, this, item, position, parentedToRaft, Dravelin_Network.IsHost ? SaveAndLoad.GetUniqueObjectIndex() : 0);

        if (Dravelin_Network.IsHost)
        {
            CreateDroppedItem(msg);
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        else
        {
            network.SendP2P(network.HostID, msg, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
    }

    private void CreateDroppedItem(Message_DropItem msg)
    {
        PickupItem pickup = Instantiate(droppedItemPrefab);
        if (msg.parentedToRaft)
        {
            pickup.transform.SetParent(GameManager.Singleton.lockedPivot);
            pickup.transform.localPosition = msg.position.Value;
        }
        else
        {
            pickup.transform.position = msg.position.Value;
        }
        pickup.itemInstance = msg.item.GetRealInstance();
        pickup.isDropped = true;
        pickup.networkID.ObjectIndex = msg.pickupObjectIndex;
        NetworkIDManager.AddNetworkID(pickup.networkID, typeof(PickupItem_Networked));
    }

    public override void Serialize_Create()
    {
        AddMessage(new Message_NetworkBehaviour(Messages.CreateHostNetwork, this));
    }

    public override bool Deserialize(Message_NetworkBehaviour msg, CSteamID remoteID)
    {
        Message_DropItem msgDrop = msg as Message_DropItem;
        if (msgDrop != null)
        {
            if (Dravelin_Network.IsHost)
            {
                msgDrop.pickupObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
                network.RPC(msgDrop, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
            }
            CreateDroppedItem(msgDrop);
            return false;
        }

        Message_NetworkEntity_Damage msgDamage = msg as Message_NetworkEntity_Damage;
        if (msgDamage == null)
        {
            return false;
        }

        Network_Entity entity = NetworkIDManager.GetNetworkIDFromObjectIndex<Network_Entity>(msgDamage.NetworkID_ObjectIndex);
        if (entity == null)
        {
            return false;
        }

        entity.Damage(msgDamage.damage, msgDamage.hitPoint.Value, msgDamage.hitNormal.Value, msgDamage.damageInflictorEntityType, BuffManager.GetBuffFromIndex(msgDamage.buffIndex));

        if (Dravelin_Network.IsHost)
        {
            network.RPC(msg, Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }
        return false;
    }
}
