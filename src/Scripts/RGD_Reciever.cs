/*
 * Saves a receiver block: its battery state and remaining uses, the object indexes of its antenna
 * blocks, its own object index, and the frequency numbers and selected index supplied by the
 * caller. Restoring runs the base block restore, then starts a coroutine on the block that waits
 * half a second and passes this whole record to Reciever.Restore. Entries are written under fixed
 * names and matched by name when read.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_Reciever
[Serializable]
public class RGD_Reciever : RGD_Block
{

    public bool batteryOn;
    public int batteryUses;
    public int[] antennaBlockIndexes;
    public uint recieverObjectIndex;
    public int[] frequencyNumbers;
    public int frequencyNumberIndex;

    public RGD_Reciever(RGDType type, Reciever reciever, int[] frequencyNumbers, int frequencyNumberIndex) : base(type, reciever.GetComponent<Block>())
    {
        this.recieverObjectIndex = reciever.ObjectIndex;
        // The frequency array comes from the caller rather than from the receiver, and it is
        // stored as given.
        this.frequencyNumbers = frequencyNumbers;
        this.frequencyNumberIndex = frequencyNumberIndex;
        this.batteryOn = reciever.battery.On;
        // An empty battery slot is saved as -1 uses, the same value SetDefaults gives when the
        // entry is missing.
        if (!reciever.battery.BatterySlotIsEmpty)
        {
            this.batteryUses = reciever.battery.BatteryUses;
        }
        else
        {
            this.batteryUses = -1;
        }

        // The array keeps one position per antenna slot. For example, three slots with only the
        // second filled by a block whose object index is 57 give [-1, 57, -1].
        this.antennaBlockIndexes = new int[reciever.antennas.Length];
        for (int i = 0; i < reciever.antennas.Length; i++)
        {
            if (reciever.antennas[i] != null)
            {
                // The antenna's block object index is stored as an int so that -1 can mark an
                // empty slot.
                this.antennaBlockIndexes[i] = (int)reciever.antennas[i].GetComponent<Block>().ObjectIndex;
            }
            else
            {
                this.antennaBlockIndexes[i] = -1;
            }
        }
    }

    /// <summary>
    /// Waits timeDelay seconds of scaled game time, then restores the receiver from this record.
    /// </summary>
    public IEnumerator RestoreLate(float timeDelay, Reciever reciever)
    {
        yield return new WaitForSeconds(timeDelay);
        reciever.Restore(this);
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        // The coroutine belongs to the block, so it does not run on if the block is destroyed or
        // its game object deactivated within the 0.5 seconds.
        block.StartCoroutine(RestoreLate(0.5f, block.GetComponent<Reciever>()));
    }

    #region ISerializable

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("BatteryOn", this.batteryOn);
        info.AddValue("BatteryUses", this.batteryUses);
        info.AddValue("AntennaIndexes", this.antennaBlockIndexes);
        info.AddValue("RecieverObjectIndex", this.recieverObjectIndex);
        info.AddValue("FrequencyNumbers", this.frequencyNumbers);
        info.AddValue("FrequencyNumberIndex", this.frequencyNumberIndex);
    }

    /// <summary>
    /// Entries are cast directly except FrequencyNumberIndex, which goes through Helper.ObjToValue;
    /// the arrays must be boxed int arrays.
    /// </summary>
    public RGD_Reciever(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "BatteryOn")
                {
                    this.batteryOn = (bool)current.Value;
                }
                else if (name == "BatteryUses")
                {
                    this.batteryUses = (int)current.Value;
                }
                else if (name == "AntennaIndexes")
                {
                    this.antennaBlockIndexes = (int[])current.Value;
                }
                else if (name == "RecieverObjectIndex")
                {
                    this.recieverObjectIndex = (uint)current.Value;
                }
                else if (name == "FrequencyNumbers")
                {
                    this.frequencyNumbers = (int[])current.Value;
                }
                else if (name == "FrequencyNumberIndex")
                {
                    this.frequencyNumberIndex = Helper.ObjToValue<int>(current.Value);
                }
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        // A save missing the array entries leaves them null, and missing indexes leave 0, for
        // Reciever.Restore to handle.
        base.SetDefaults(sc);
        this.batteryOn = false;
        this.batteryUses = -1;
        this.antennaBlockIndexes = null;
        this.recieverObjectIndex = 0;
        this.frequencyNumberIndex = 0;
        this.frequencyNumbers = null;
    }

    #endregion
}
#endregion
