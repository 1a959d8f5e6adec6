/*
 * Saves a motor wheel block's engine switch, rotation direction and fuel tank, and writes them
 * back onto the block's MotorWheel component on load. RestoreBlock runs the base block restore
 * first, then restores the tank and finally the two flags.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

#region RGD_MotorWheel
[Serializable]
public class RGD_MotorWheel : RGD_Block
{

    public bool isEngineTurnedOn;
    public RGD_Tank rgdTank;
    public bool isRotatingForward;

    public RGD_MotorWheel(RGDType type, MotorWheel motor) : base(type, motor.GetComponent<Block>())
    {
        // The tank gets its own RGD_Tank record, so it is serialized as a nested object under the
        // Tank entry.
        this.rgdTank = new RGD_Tank(motor.FuelTank);
        this.isEngineTurnedOn = motor.engineSwitchOn;
        this.isRotatingForward = motor.rotatesForward;
    }

    public override void RestoreBlock(Block block)
    {
        base.RestoreBlock(block);
        // The restored block is expected to carry a MotorWheel component; the tank state and flags
        // are read from this record.
        MotorWheel motor = block.GetComponent<MotorWheel>();
        this.rgdTank.RestoreTank(motor.FuelTank);
        motor.engineSwitchOn = this.isEngineTurnedOn;
        motor.rotatesForward = this.isRotatingForward;
    }

    #region ISerializable

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("IsEngineTurnedOn", this.isEngineTurnedOn);
        info.AddValue("Tank", this.rgdTank);
        info.AddValue("RotatesForward", this.isRotatingForward);
    }

    /// <summary>
    /// Entries are cast directly, so the flag entries must hold bools and Tank must hold an
    /// RGD_Tank; names not listed here are skipped.
    /// </summary>
    public RGD_MotorWheel(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SerializationEntry current = enumerator.Current;
            string name = current.Name;

            if (name != null)
            {
                if (name == "IsEngineTurnedOn")
                {
                    this.isEngineTurnedOn = (bool)current.Value;
                }
                else if (name == "Tank")
                {
                    this.rgdTank = (RGD_Tank)current.Value;
                }
                else if (name == "RotatesForward")
                {
                    this.isRotatingForward = (bool)current.Value;
                }
            }
        }
    }

    /// <summary>
    /// These values remain for any entry an older save lacks: engine off, rotatesForward false and
    /// no tank record.
    /// </summary>
    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        this.isEngineTurnedOn = false;
        this.rgdTank = null;
        this.isRotatingForward = false;
    }

    #endregion
}
#endregion
