/*
 * Captures the number array of each entry in RecieverFrequency.AllFrequencies and writes them back
 * on load. After restoring, RecieverFrequency is asked to check for duplicates. The jagged array
 * is saved as a single GeneratedFrequencies entry.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_RecieverFrequencies
[Serializable]
public class RGD_RecieverFrequencies : SerializableBehaviour
{

    public int[][] generatedFrequencies;

    public RGD_RecieverFrequencies(int tmp = 0)
    {
        // If AllFrequencies is null, only a log line is written and generatedFrequencies stays
        // null, so a later RestoreFrequencies does nothing.
        if (RecieverFrequency.AllFrequencies != null)
        {
            generatedFrequencies = new int[RecieverFrequency.AllFrequencies.Length][];
            for (int i = 0; i < RecieverFrequency.AllFrequencies.Length; i++)
            {
                generatedFrequencies[i] = RecieverFrequency.AllFrequencies[i].numbers;
            }
        }
        else
        {
            Debug.Log("Reciever frequencies are null in Reciever.AllFrequencies");
        }
    }

    public void RestoreFrequencies()
    {
        // Nothing happens when no frequencies were saved, including a save without the entry.
        if (generatedFrequencies != null)
        {
            // The loop runs over the live list, so extra saved arrays are ignored. For example,
            // with 5 live entries and 3 saved arrays, entries 0 to 2 are replaced and 3 and 4 keep
            // their numbers.
            for (int i = 0; i < RecieverFrequency.AllFrequencies.Length; i++)
            {
                if (i < generatedFrequencies.Length)
                {
                    RecieverFrequency.AllFrequencies[i].numbers = generatedFrequencies[i];
                }
            }
            // The duplicate check runs once, after all saved arrays are in place.
            RecieverFrequency.DoubleCheckDuplicateFrequencies();
        }
    }

    #region ISerializable

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("GeneratedFrequencies", this.generatedFrequencies);
    }

    public RGD_RecieverFrequencies(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "GeneratedFrequencies")
                {
                    this.generatedFrequencies = (int[][])current.Value;
                }
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.generatedFrequencies = null;
    }

    #endregion
}
#endregion
