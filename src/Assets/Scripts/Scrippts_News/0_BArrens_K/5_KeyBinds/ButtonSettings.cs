using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class ButtonSettings : SerializableBehaviour
{
    protected KeyCode mainKey;
    protected KeyCode altKey;

    public KeyCode MainKey { get => mainKey; set => mainKey = value; }
    public KeyCode AltKey { get => altKey; set => altKey = value; }

    public ButtonSettings() : base()
    {
    }

    public ButtonSettings(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
    }
}
