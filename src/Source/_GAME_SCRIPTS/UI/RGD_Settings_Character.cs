/*
 * Serializable character settings that hold a display name and a model index. GetObjectData stores
 * them under the keys "Name" and "Model". The deserialization constructor reads them back by entry
 * name. Both the parameterless constructor and the OnDeserializing hook run SetDefaults, which
 * sets an empty name and model 0.
 */
using UnityEngine;
using Steamworks;

[System.Serializable]
public class RGD_Settings_Character : SerializableBehaviour
{
    private string name;
    private int modelIndex;

    public string Name 
    {
        get
        {
            // An empty name falls back to the Steam persona name and is cached. Later reads return
            // that cached name even if the persona changes.
            if (string.IsNullOrEmpty(name))
            {
                name = SteamFriends.GetPersonaName();
            }

            return name;
        }
        set
        {
            name = value;
        }
    }

    public int ModelIndex 
    {
        get
        {
            return modelIndex;
        }
        set
        {
            modelIndex = value;
        }
    }

	public RGD_Settings_Character() : base()
	{
        SetDefaults(new System.Runtime.Serialization.StreamingContext());
    }

    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        
		info.AddValue("Name", name);
		info.AddValue("Model", modelIndex);
    }

    public RGD_Settings_Character(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext sc) : base(info, sc)
    {
        System.Runtime.Serialization.SerializationInfoEnumerator sedataobject = info.GetEnumerator();
        while(sedataobject.MoveNext())
        {
            System.Runtime.Serialization.SerializationEntry field = sedataobject.Current;
            // Entries are matched by key, so unknown keys are ignored and a missing key is simply
            // skipped.
            switch (field.Name)
            {
                case "Name":
                    name = (string)field.Value;
                    break;
                case "Model":
                    // The cast needs a boxed int, and a value stored as any other type throws
                    // InvalidCastException.
                    modelIndex = (int)field.Value;
                    break;
            }
        }
    }

	[System.Runtime.Serialization.OnDeserializing]
	protected override void SetDefaults(System.Runtime.Serialization.StreamingContext sc)
    {
        base.SetDefaults(sc);

        name = string.Empty;
        modelIndex = 0;
    }
}
