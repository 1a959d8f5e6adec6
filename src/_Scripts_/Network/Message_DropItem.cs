using System;
using UnityEngine;

[Serializable]
public class Message_DropItem : Message_NetworkBehaviour
{
    public RGD_ItemInstance item;
    public SerializableVector3 position;
    public bool parentedToRaft;
    public uint pickupObjectIndex;

    public Message_DropItem(Messages type, MonoBehaviour_Network behaviour, ItemInstance item, Vector3 position, bool parentedToRaft, uint pickupObjectIndex) : base(type, behaviour)
    {
        this.item = new RGD_ItemInstance(item);
        this.position = position;
        this.parentedToRaft = parentedToRaft;
        this.pickupObjectIndex = pickupObjectIndex;
    }
}
