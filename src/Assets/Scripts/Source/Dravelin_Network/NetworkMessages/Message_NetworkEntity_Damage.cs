using System;
using UnityEngine;

[Serializable]
public class Message_NetworkEntity_Damage : Message_NetworkBehaviour_ID
{
    public float damage;
    public SerializableVector3 hitPoint;
    public SerializableVector3 hitNormal;
    public EntityType damageInflictorEntityType;
    public int buffIndex;

    public Message_NetworkEntity_Damage(Messages type, MonoBehaviour_Network behaviour, Network_Entity entity, float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageInflictorEntityType, SO_Buff buffAsset) : base(type, behaviour, entity.ObjectIndex)
    {
        this.damage = damage;
        this.hitPoint = hitPoint;
        this.hitNormal = hitNormal;
        this.damageInflictorEntityType = damageInflictorEntityType;
        buffIndex = buffAsset != null ? buffAsset.UniqueBuffIndex : -1;
    }
}
