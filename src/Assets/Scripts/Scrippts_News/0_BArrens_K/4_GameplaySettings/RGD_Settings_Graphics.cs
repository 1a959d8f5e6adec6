/*
 * Stores the graphics options as plain numbers, flags and Unity shadow enums, and round-trips them
 * through ISerializable. SetDefaults supplies the starting values for new objects. GetObjectData
 * writes each field under a string key, and the serialization constructor reads the same keys
 * back, so each key in the writer needs a matching case in the reader's switch.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.Rendering;

[System.Serializable]
public class RGD_Settings_Graphics : SerializableBehaviour
{
    public int overallQuality;
    public int waterQuality; //water settings
    // resolution dropdown
    public int resolutionIndex;
    /// <summary>
    /// Width, height and refresh rate start at -1 from SetDefaults, which is not a usable screen
    /// size, so code that applies them meets -1 until a real resolution has been stored.
    /// </summary>
    public int resolutionWidth;
    public int resolutionHeight;
    public int resolutionRefreshRate;
    public int vsync;

    public bool ambientOcclusion; //AmbientOcclusion, volume
    public bool antialiasing;     //Anti-Alias, Pos Processing
    public int textureQuality;      //Texture quality

    // shadow 
    public ShadowQuality shadowType;// : this is the shadow type done by quality settings
    public int shadowCascades;// this is the cascade value
    public float shadowDistance; // this is the distnce shadows are drawn
    public ShadowResolution shadowResolution;

    // window
    public int fullscreenDropdownIndex;

    //fps slider drop down;
    public int fpsIndex;

    // fov sider.
    public int FOVValue;

    //reflection guff
    public int reflectionDropDownValue;

    /// <summary>
    /// Runs SetDefaults so a new object holds the values listed there rather than zeros and false.
    /// </summary>
    public RGD_Settings_Graphics() : base()
    {
        SetDefaults(default(StreamingContext));
    }

    #region Serialization
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);
        // Keys are separate from field names: overallQuality is saved as "Quality" and
        // reflectionDropDownValue as "ReflectionType", so renaming a key here needs the same
        // change in the reader.
        info.AddValue("Quality", overallQuality);
        info.AddValue("WaterQuality", waterQuality);

        info.AddValue("ResolutionWidth", resolutionWidth);
        info.AddValue("ResolutionHeight", resolutionHeight);
        info.AddValue("ResolutionRefreshRate", resolutionRefreshRate);
        info.AddValue("VSync", vsync);

        info.AddValue("AmbientOcclusion", ambientOcclusion);
        info.AddValue("Antialiasing", antialiasing);
        info.AddValue("TextureQuality", textureQuality);

        //shadows
        info.AddValue("ShadowType", shadowType);
        info.AddValue("ShadowCascade", shadowCascades);
        info.AddValue("ShadowDistance", shadowDistance);
        // Enum fields are boxed as their enum type, which is why the reader can cast entry.Value
        // straight back to ShadowQuality and ShadowResolution.
        info.AddValue("ShadowResolution", shadowResolution);

        info.AddValue("FPSIndex", fpsIndex);
        info.AddValue("ResolutionIndex", resolutionIndex);
        info.AddValue("FOVValue", FOVValue);
        info.AddValue("ReflectionType", reflectionDropDownValue);
        info.AddValue("FullscreenModeIndex", fullscreenDropdownIndex);

    }

    public RGD_Settings_Graphics(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        SerializationInfoEnumerator x = info.GetEnumerator();
        while (x.MoveNext())
        {
            SerializationEntry entry = x.Current;
            // Each cast unboxes, so the stored value must be exactly the type it is cast to; an
            // int field read from a boxed float would throw InvalidCastException. Unknown keys
            // fall through the switch without effect.
            switch (entry.Name)
            {
                case "Quality":
                    overallQuality = (int)entry.Value;
                    break;

                case "ResolutionWidth":
                    resolutionWidth = (int)entry.Value;
                    break;

                case "ResolutionHeight":
                    resolutionHeight = (int)entry.Value;
                    break;

                case "ResolutionRefreshRate":
                    resolutionRefreshRate = (int)entry.Value;
                    break;

                case "VSync":
                    vsync = (int)entry.Value;
                    break;

                case "AmbientOcclusion":
                    ambientOcclusion = (bool)entry.Value;
                    break;

                case "Antialiasing":
                    antialiasing = (bool)entry.Value;
                    break;

                case "WaterQuality":
                    waterQuality = (int)entry.Value;
                    break;

                case "TextureQuality":
                    textureQuality = (int)entry.Value;
                    break;

                case "ShadowType":
                    shadowType = (ShadowQuality)entry.Value;
                    break;

                case "ShadowCascade":
                    shadowCascades = (int)entry.Value;
                    break;

                case "ShadowDistance":
                    // shadowDistance is saved through the float overload of AddValue, so it comes
                    // back as a boxed float.
                    shadowDistance = (float)entry.Value;
                    break;

                case "ShadowResolution":
                    shadowResolution = (ShadowResolution)entry.Value;
                    break;

                case "FPSIndex":
                    fpsIndex = (int)entry.Value;
                    break;

                case "ResolutionIndex":
                    resolutionIndex = (int)entry.Value;
                    break;

                case "FOVValue":
                    FOVValue = (int)entry.Value;
                    break;

                case "ReflectionType":
                    reflectionDropDownValue = (int)entry.Value;
                    break;

                case "FullscreenModeIndex":
                    fullscreenDropdownIndex = (int)entry.Value;
                    break;
            }
        }
    }


    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        base.SetDefaults(sc);
        overallQuality = 2;
        waterQuality = 2;

        vsync = 0;

        resolutionWidth = -1;
        resolutionHeight = -1;
        resolutionRefreshRate = -1;

        ambientOcclusion = true;
        antialiasing = true;
        textureQuality = 1;

        //shadows
        shadowType = ShadowQuality.All;
        shadowCascades = 4;
        // The int literal 100 converts implicitly to the float 100f.
        shadowDistance = 100;
        shadowResolution = ShadowResolution.High;

        //fps cap
        fpsIndex = 1;

        // Starts at -1, like the resolution size fields above.
        resolutionIndex = -1;

        FOVValue = 50;

        reflectionDropDownValue = 1;
        fullscreenDropdownIndex = 1;
    }
    #endregion
}
