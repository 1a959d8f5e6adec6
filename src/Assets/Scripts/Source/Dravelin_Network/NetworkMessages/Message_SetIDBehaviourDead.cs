using System;

[Serializable]
public class Message_SetIDBehaviourDead : Message_NetworkBehaviour_ID
{
    public string behaviourType;
    public bool removeInstantly;

    public Message_SetIDBehaviourDead(Messages type, MonoBehaviour_Network behaviour, uint networkID_ObjectIndex, Type behaviourType, bool removeInstantly) : base(type, behaviour, networkID_ObjectIndex)
    {
        this.behaviourType = behaviourType.FullName;
        this.removeInstantly = removeInstantly;
    }

    public Type BehaviourType => System.Type.GetType(behaviourType);
}
