/*
 * Gathers the controls, audio, graphics, character and general settings groups into one object
 * that can be written and read through ISerializable. A new instance builds every group through
 * SetDefaults. GetObjectData stores each group under a fixed name, and the serialization
 * constructor assigns the groups back by matching those names.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class RGD_Settings : SerializableBehaviour
{
    public RGD_Settings_Controls controls;
    public RGD_Settings_Audio audio;
    public RGD_Settings_Graphics graphics;
    public RGD_Settings_Character character;
    public RGD_Settings_General general;

    public RGD_Settings() : base()
    {
        // A default StreamingContext is passed only because SetDefaults takes one; after this call
        // every group is a newly built object rather than null.
        SetDefaults(default(StreamingContext));
    }

    #region Serialization
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        // These five names must match the case labels in the serialization constructor, or that
        // group is not restored.
        info.AddValue("Controls", controls);
        info.AddValue("Audio", audio);
        info.AddValue("Graphics", graphics);
        info.AddValue("Character", character);
        info.AddValue("General", general);
    }

    public RGD_Settings(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator x = info.GetEnumerator();
        while (x.MoveNext())
        {
            SerializationEntry entry = x.Current;
            // Names not listed here are skipped, and a group whose name is absent keeps whatever
            // value it held before this loop.
            switch (entry.Name)
            {
                case "Controls":
                    controls = (RGD_Settings_Controls)entry.Value;
                    break;

                case "Audio":
                    audio = (RGD_Settings_Audio)entry.Value;
                    break;

                case "Graphics":
                    graphics = (RGD_Settings_Graphics)entry.Value;
                    break;

                case "Character":
                    character = (RGD_Settings_Character)entry.Value;
                    break;

                case "General":
                    general = (RGD_Settings_General)entry.Value;
                    break;
            }
        }
    }


    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {

        base.SetDefaults(sc);
        controls = new RGD_Settings_Controls();
        audio = new RGD_Settings_Audio();
        graphics = new RGD_Settings_Graphics();
        character = new RGD_Settings_Character();
        general = new RGD_Settings_General();
    }
    #endregion
}
