/*
 * Saves a link between two mesh path bases as their two object indexes plus a slack value, and
 * rebuilds that link after loading. The constructors take the indexes either from a live
 * connection or from two bases. Restore and GetMeshPathConnection both look the bases up through
 * NetworkIDManager, so they can only succeed once both bases have been registered there.
 * Serialization writes three named entries, and the reading constructor matches them by name, so
 * any entry a save lacks keeps its SetDefaults value.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_MeshPath
[Serializable]
public class RGD_MeshPath : SerializableBehaviour
{

    public uint baseAObjectIndex;
    public uint baseBObjectIndex;
    public float slack;

    public RGD_MeshPath(MeshPathConnection ziplineConnection)
    {
        // Slack is taken from the path's current slack, so the saved value matches the path as it
        // is at save time.
        this.baseAObjectIndex = ziplineConnection.baseA.ObjectIndex;
        this.baseBObjectIndex = ziplineConnection.baseB.ObjectIndex;
        this.slack = ziplineConnection.path.currentSlack;
    }

    public RGD_MeshPath(MeshPathBase baseA, MeshPathBase baseB, float slack)
    {
        this.baseAObjectIndex = baseA.ObjectIndex;
        this.baseBObjectIndex = baseB.ObjectIndex;
        this.slack = slack;
    }

    public bool Restore(bool replicating)
    {
        // Zero is the SetDefaults value for both indexes, so a save without either index reports
        // failure without any lookup.
        if (this.baseAObjectIndex > 0 && this.baseBObjectIndex > 0)
        {
            MeshPathBase base2 = NetworkIDManager.GetNetworkIDFromObjectIndex<MeshPathBase>(this.baseAObjectIndex);
            MeshPathBase base3 = NetworkIDManager.GetNetworkIDFromObjectIndex<MeshPathBase>(this.baseBObjectIndex);
            if (base2 != null && base3 != null)
            {
                // The result of CreateMeshPath is returned as is, so the caller learns whether the
                // path was built; replicating is passed through unchanged.
                return MeshPath.CreateMeshPath(base2, base3, this.slack, replicating);
            }
        }
        return false;
    }

    public MeshPathConnection GetMeshPathConnection()
    {
        MeshPathBase base2 = NetworkIDManager.GetNetworkIDFromObjectIndex<MeshPathBase>(this.baseAObjectIndex);
        MeshPathBase base3 = NetworkIDManager.GetNetworkIDFromObjectIndex<MeshPathBase>(this.baseBObjectIndex);
        // If either base cannot be found, no connection can be looked up, so null is returned
        // instead.
        if (base2 == null || base3 == null)
        {
            return null;
        }
        return MeshPath.GetConnection(base2, base3);
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("BaseAObjectIndex", this.baseAObjectIndex);
        info.AddValue("BaseBObjectIndex", this.baseBObjectIndex);
        info.AddValue("Slack", this.slack);
    }

    /// <summary>
    /// Entries are matched by name in any order, and unknown names are skipped, so extra entries in
    /// a save do not stop loading.
    /// </summary>
    public RGD_MeshPath(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (!(name == "BaseAObjectIndex"))
                {
                    if (!(name == "BaseBObjectIndex"))
                    {
                        if (name == "Slack")
                        {
                            this.slack = Helper.ObjToValue<float>(current.Value);
                        }
                    }
                    else
                    {
                        this.baseBObjectIndex = Helper.ObjToValue<uint>(current.Value);
                    }
                }
                else
                {
                    this.baseAObjectIndex = Helper.ObjToValue<uint>(current.Value);
                }
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.baseAObjectIndex = 0;
        this.baseBObjectIndex = 0;
        // A save without a Slack entry gets -0.5, and missing indexes get 0, which Restore treats
        // as unset.
        this.slack = -0.5f;
    }
}
#endregion
