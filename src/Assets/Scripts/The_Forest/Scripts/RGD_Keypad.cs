/*
 * Save record for a keypad. It captures the keypad's current text and object index, writes them as
 * "Code" and "ObjectIndex", and reads them back by name after SetDefaults has filled in fallbacks.
 * Restoring replays the code through the keypad's SetCode.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_Keypad : SerializableBehaviour {
    public string code;
    public uint objectIndex;

    public string Code {
        get { return code; }
        set { code = value; }
    }

    public uint KeypadObjectIndex {
        get { return objectIndex; }
        set { objectIndex = value; }
    }

    public RGD_Keypad(Keypad keypad) {
        // CurrentCode is the displayed text, so saving during feedback stores the term instead of
        // the typed characters.
        Code = keypad.CurrentCode;
        KeypadObjectIndex = keypad.ObjectIndex;
    }

    /// <summary>
    /// The stored object index is not compared with the keypad passed in, so the caller must pair
    /// the two.
    /// </summary>
    public void RestoreKeypad(Keypad keypad) {
        if (keypad == null) {
            return;
        }

        if (!String.IsNullOrEmpty(Code)) {
            // This goes through SetCode, so a full-length restored code is judged again. Sounds
            // and feedback play, and a match raises OnCodeComplete.
            keypad.SetCode(Code);
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc) {
        base.GetObjectData(info, sc);

        info.AddValue("Code", Code);
        info.AddValue("ObjectIndex", KeypadObjectIndex);
    }

    public RGD_Keypad(SerializationInfo info, StreamingContext sc)
        : base(info, sc) {

        SerializationInfoEnumerator enumerator = info.GetEnumerator();

        while (enumerator.MoveNext()) {
            SerializationEntry entry = enumerator.Current;
            // Unknown entry names are skipped, and absent ones keep their defaults.
            switch (entry.Name) {
                case "Code": {
                        Code = Helper.ObjToValue<string>(entry.Value);
                        break;
                    }

                case "ObjectIndex": {
                        KeypadObjectIndex = Helper.ObjToValue<uint>(entry.Value);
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
        // These defaults are applied before entries are read: index 0, and an empty code that
        // RestoreKeypad ignores.
        KeypadObjectIndex = 0;
        Code = String.Empty;
    }
}
