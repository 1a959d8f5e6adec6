/*
 * Snapshots a rigidbody's state into a serializable network message: at construction it copies the
 * body's local position, world rotation as Euler angles, and linear and angular velocity, which
 * the receiving side writes back onto its own body.
 */
using System;
using UnityEngine;

#region NetworkBehaviour

[Serializable]
public class Message_NetworkBehaviour_Physics : Message_NetworkBehaviour
{
    public SerializableVector3 bodyLocalPos;
    public SerializableVector3 bodyRot;
    public SerializableVector3 bodyVelocity;
    public SerializableVector3 bodyAngVelocity;

    public Message_NetworkBehaviour_Physics(Messages type, MonoBehaviour_NetworkTick_Physics physicsObj) : base(type, physicsObj)
    {
        this.bodyLocalPos = new SerializableVector3(physicsObj.body.transform.localPosition);
        this.bodyRot = new SerializableVector3(physicsObj.body.transform.rotation.eulerAngles);
        this.bodyVelocity = new SerializableVector3(physicsObj.body.velocity);
        this.bodyAngVelocity = new SerializableVector3(physicsObj.body.angularVelocity);
    }
}

#endregion
