using System;
using UnityEngine;

[Serializable]
public class Message_Firework_Explode : Message_NetworkBehaviour_ID
{
    public SerializableVector3 position;

    public int particlePrefabIndex;

    public Vector3 Position
    {
        get
        {
            return position.Value;
        }
    }

    public Message_Firework_Explode(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Vector3 position, int particlePrefabIndex) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.position = new SerializableVector3(position);
        this.particlePrefabIndex = particlePrefabIndex;
    }
}
