/*
 * Holds a radio player's on state, cassette index, timeline position and object index for saving.
 * The parameterless constructor leaves every field at its default, so whoever creates the record
 * assigns the fields. The four values are written under fixed names and read back by name.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_RadioPlayer
[Serializable]
public class RGD_RadioPlayer : SerializableBehaviour
{

    public bool onState;
    public int cassetteIndex;
    public int timelinePosition;
    public uint objectIndex;

    public RGD_RadioPlayer()
    {

    }

    #region ISerializable
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("OnState", this.onState);
        info.AddValue("ObjectIndex", this.objectIndex);
        info.AddValue("CassetteIndex", this.cassetteIndex);
        info.AddValue("TimelinePosition", this.timelinePosition);
    }

    /// <summary>
    /// Entries are matched by name and cast directly: ObjectIndex must be a boxed uint, the two
    /// positions boxed ints and OnState a bool. Unknown names are skipped.
    /// </summary>
    public RGD_RadioPlayer(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "OnState")
                {
                    this.onState = (bool)current.Value;
                }
                else if (name == "ObjectIndex")
                {
                    this.objectIndex = (uint)current.Value;
                }
                else if (name == "CassetteIndex")
                {
                    this.cassetteIndex = (int)current.Value;
                }
                else if (name == "TimelinePosition")
                {
                    this.timelinePosition = (int)current.Value;
                }
            }
        }
    }

    protected override void SetDefaults(StreamingContext sc)
    {
        // After the base defaults, the radio starts off with cassette 0 at timeline position 0.
        base.SetDefaults(sc);
        this.onState = false;
        this.cassetteIndex = 0;
        this.timelinePosition = 0;
    }

    #endregion
}
#endregion
