/*
 * Save record holding an elevator's floor index, written under the "CurrentFloor" key and read
 * back by name in the deserialization constructor.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Elevator : SerializableBehaviour {
    public int currentFloor;

    public int CurrentFloor {
        get { return currentFloor; }
        set { currentFloor = value; }
    }

    public RGD_Elevator(Elevator elevator) {
        // This stores the array index of the current floor, not its displayed floor number.
        CurrentFloor = elevator.CurrentFloor;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc) {
        base.GetObjectData(info, sc);

        info.AddValue("CurrentFloor", CurrentFloor);
    }

    // Old cereal requires deserialization constructor.
    // It needs this specific signature.
    public RGD_Elevator(SerializationInfo info, StreamingContext sc) : base(info, sc) {

        SerializationInfoEnumerator enumerator = info.GetEnumerator();

        // Only the "CurrentFloor" entry is read; other names are ignored.
        while (enumerator.MoveNext()) {
            SerializationEntry entry = enumerator.Current;
            switch (entry.Name) {
                case "CurrentFloor": {
                        CurrentFloor = Helper.ObjToValue<int>(entry.Value);
                        break;
                    }

                default:
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc) {
        base.SetDefaults(sc);
        // This is set before entries are read, so data without the key deserializes to -1.
        // Elevator.RestoreRGD treats -1 as nothing to restore.
        CurrentFloor = -1;
    }
}
