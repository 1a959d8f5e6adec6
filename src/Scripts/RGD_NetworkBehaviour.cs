/*
 * Records the object index of a networked behaviour and puts it back on load, then registers the
 * behaviour with the matching manager. An index of -1 is the default when a save has no usable
 * ObjectIndex entry, and it makes either restore method take a fresh unique index from SaveAndLoad
 * instead. The ID variant registers with NetworkIDManager. The plain variant also gets a new
 * behaviour index and registers with NetworkUpdateManager.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_NetworkBehaviour
[Serializable]
public class RGD_NetworkBehaviour : RGD
{

    public int objectIndex;

    public RGD_NetworkBehaviour(RGDType type, MonoBehaviour_Network behaviour) : base(type, RGDSortingOrder.NetworkBehaviour)
    {
        // The uint index is kept as an int so that -1 can stand for an absent index.
        this.objectIndex = (int)behaviour.ObjectIndex;
    }

    public RGD_NetworkBehaviour(RGDType type, MonoBehaviour_ID_Network IDbehaviour) : base(type, RGDSortingOrder.NetworkBehaviour)
    {
        this.objectIndex = (int)IDbehaviour.ObjectIndex;
    }

    public void RestoreIDBehaviour(MonoBehaviour_ID_Network IDbehaviour)
    {
        // A null behaviour is ignored and nothing is registered.
        if (IDbehaviour == null)
        {
            return;
        }
        if (this.objectIndex == -1)
        {
            IDbehaviour.ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
        }
        else
        {
            IDbehaviour.ObjectIndex = (uint)this.objectIndex;
        }

        NetworkIDManager.AddNetworkID(IDbehaviour);
    }

    public void RestoreBehaviour(MonoBehaviour_Network behaviour)
    {
        if (behaviour == null)
        {
            return;
        }
        if (this.objectIndex == -1)
        {
            behaviour.ObjectIndex = SaveAndLoad.GetUniqueObjectIndex();
        }
        else
        {
            behaviour.ObjectIndex = (uint)this.objectIndex;
        }

        // The behaviour index is not saved; a new one is issued on every restore, before the
        // behaviour is added to the update manager.
        behaviour.BehaviourIndex = NetworkUpdateManager.GetUniqueBehaviourIndex();
        NetworkUpdateManager.AddBehaviour(behaviour);
    }

    #region ISerializable

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("ObjectIndex", this.objectIndex);
    }

    public RGD_NetworkBehaviour(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "ObjectIndex")
                {
                    this.objectIndex = this.GetIndex(current.Value);
                }
            }
        }
    }

    /// <summary>
    /// Accepts an index saved as either uint or int. For example, a uint 42 becomes int 42. Any
    /// other boxed type gives -1, which makes the restore methods assign a new index.
    /// </summary>
    private int GetIndex(object value)
    {
        Type t = value.GetType();
        if (t == typeof(uint))
        {
            return (int)(uint)value;
        }
        else if (t == typeof(int))
        {
            return (int)value;
        }
        return -1;
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        // This runs before entries are read, so a save without ObjectIndex leaves -1 here.
        this.objectIndex = -1;
    }

    #endregion
}
#endregion
