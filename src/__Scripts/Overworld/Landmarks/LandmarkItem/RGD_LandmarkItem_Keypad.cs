using System;
using System.Runtime.Serialization;

[Serializable]
public class RGD_LandmarkItem_Keypad : RGD_LandmarkItem
{
    public RGD_Keypad rgdKeypad;

    public RGD_LandmarkItem_Keypad(LandmarkItem landmarkItem) : base(landmarkItem)
    {
        rgdKeypad = new RGD_Keypad(landmarkItem.GetComponent<Keypad>());
    }

    protected override void RestoreItem(LandmarkItem landmarkItem)
    {
        rgdKeypad?.RestoreKeypad(landmarkItem.GetComponent<Keypad>());
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("Keypad", rgdKeypad);
    }

    public RGD_LandmarkItem_Keypad(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Name == "Keypad")
            {
                rgdKeypad = Helper.ObjToValue<RGD_Keypad>(enumerator.Current.Value);
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        rgdKeypad = null;
    }
}
