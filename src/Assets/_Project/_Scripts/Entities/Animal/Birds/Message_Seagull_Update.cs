using System;
using UnityEngine;

[Serializable]
public class Message_Seagull_Update : Message_NetworkBehaviour_ID
{
    private SerializableVector3 position;
    private SerializableVector3 forwardDirection;

    public bool Sitting;
    public bool Anim_Sitting;
    public bool Anim_FlyingAltitude;
    public bool Anim_Nest;
    public bool Anim_Cropplot;
    public bool Anim_Scarecrow;
    public SeagullParentEnum SeagullParentEnum;
    public SeagullState SeagullState;

    public Vector3 Position => position.Value;
    public Vector3 ForwardDirection => forwardDirection.Value;

    public Message_Seagull_Update(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Seagull seagull) : base(type, behaviour, networkID_ObjectIndex)
    {
        SeagullParentEnum = seagull.GetParent();
        SeagullState = seagull.currentState;
        position = new SerializableVector3(SeagullParentEnum == SeagullParentEnum.None ? seagull.transform.position : seagull.transform.localPosition);
        forwardDirection = new SerializableVector3(seagull.transform.forward);

        Sitting = seagull.Sitting;
        Anim_Sitting = seagull.anim.GetBool("Sit");
        Anim_FlyingAltitude = seagull.anim.GetBool("FlyingAltitude");
        Anim_Nest = seagull.anim.GetBool("Nest");
        Anim_Cropplot = seagull.anim.GetBool("Peck_Cropplot");
        Anim_Scarecrow = seagull.anim.GetBool("Peck_Scarecrow");
    }
}
