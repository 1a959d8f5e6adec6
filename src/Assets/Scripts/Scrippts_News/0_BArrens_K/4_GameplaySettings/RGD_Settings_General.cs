using System.Runtime.Serialization;

[System.Serializable]
public class RGD_Settings_General : SerializableBehaviour
{
    public bool motionSickness;
    public bool showNameTag;

    public RGD_Settings_General() : base()
    {
        SetDefaults(default(StreamingContext));
    }

    #region Serialization
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        info.AddValue("MotionSickness", motionSickness);
        info.AddValue("ShowNameTag", showNameTag);
    }

    public RGD_Settings_General(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator x = info.GetEnumerator();
        while (x.MoveNext())
        {
            SerializationEntry entry = x.Current;
            switch (entry.Name)
            {
                case "MotionSickness":
                    motionSickness = (bool)entry.Value;
                    break;

                case "ShowNameTag":
                    showNameTag = (bool)entry.Value;
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        motionSickness = false;
        showNameTag = true;
    }
    #endregion
}
