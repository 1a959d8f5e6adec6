/*
 * Names one input action and stores its main and alternate KeyCode; the two key fields and the
 * MainKey and AltKey properties come from ButtonSettings. A Keybind can be built from values,
 * copied from another Keybind, or written and read through ISerializable under the names
 * Identifier, MainKey and AltKey.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization;

[System.Serializable]
public class Keybind : ButtonSettings
{
    string identifier;

    public string Identifier => identifier;

    /// <summary>
    /// altKey defaults to KeyCode.None, which MyInput treats as no key.
    /// </summary>
    public Keybind(string identifier, KeyCode mainKey, KeyCode altKey = KeyCode.None)
    {
        this.identifier = identifier;
        this.mainKey = mainKey;
        this.altKey = altKey;
    }

    /// <summary>
    /// The string and KeyCode values are immutable, so later key changes on either object leave the
    /// other untouched.
    /// </summary>
    public Keybind(Keybind other)
    {
        this.identifier = other.identifier;
        this.mainKey = other.MainKey;
        this.altKey = other.AltKey;
    }

    #region Serialization
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Identifier", identifier);
        info.AddValue("MainKey", mainKey);
        info.AddValue("AltKey", altKey);
    }

    public Keybind(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator x = info.GetEnumerator();
        while (x.MoveNext())
        {
            SerializationEntry entry = x.Current;
            switch (entry.Name)
            {
                case "Identifier":
                    identifier = (string)entry.Value;
                    break;

                case "MainKey":
                    mainKey = (KeyCode)entry.Value;
                    break;

                case "AltKey":
                    altKey = (KeyCode)entry.Value;
                    break;
            }
        }
    }

    [System.Runtime.Serialization.OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        identifier = "Default settings";
        mainKey = KeyCode.None;
        altKey = KeyCode.None;
    }
    #endregion
}
