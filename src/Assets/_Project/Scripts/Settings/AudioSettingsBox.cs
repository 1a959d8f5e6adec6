/*
 * Audio options tab that keeps five volume sliders in step with FMOD VCAs. It stores them,
 * together with a music-rate dropdown index, in RGD_Settings_Audio. SettingStart resolves the VCAs
 * by path and hooks every slider, so any change pushes all five volumes to the mixer. The first
 * Load delays pushing saved values to the mixer by half a second, while later loads push them at
 * once. RGD_Settings_Audio serializes the values by name.
 */
using System;
using System.Runtime.Serialization;
using Steamworks;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class AudioSettingsBox : OptionsMenuBox
{
    [Space(20)]
    [SerializeField] [Header("Components")] private UISlider masterVolumeSlider;
    [SerializeField] private UISlider musicVolumeSlider;
    [SerializeField] private UISlider ambienceVolumeSlider;
    [SerializeField] private UISlider sfxVolumeSlider;
    [SerializeField] private UISlider uiVolumeSlider;

    [SerializeField] private Dropdown musicRateDropdown;

    private FMOD.Studio.VCA VCA_Master;
    private FMOD.Studio.VCA VCA_Music;
    private FMOD.Studio.VCA VCA_Ambience;
    private FMOD.Studio.VCA VCA_SFX;
    private FMOD.Studio.VCA VCA_UI;

    /// <summary>
    /// Volumes are kept in the 0 to 1 range: the getter reads the slider's normalized value and the
    /// setter scales back by MaxValue, so 0.5 on a slider with max 10 sets it to 5.
    /// </summary>
    public float MasterVolume
    {
        get { return masterVolumeSlider.NormalizedValue; }
        set
        {
            float normalized = masterVolumeSlider.MaxValue * value;
            masterVolumeSlider.SetValue(normalized);
        }
    }

    public float MusicVolume
    {
        get { return musicVolumeSlider.NormalizedValue; }
        set
        {
            float normalized = musicVolumeSlider.MaxValue * value;
            musicVolumeSlider.SetValue(normalized);
        }
    }

    public float AmbienceVolume
    {
        get { return ambienceVolumeSlider.NormalizedValue; }
        set
        {
            float normalized = ambienceVolumeSlider.MaxValue * value;
            ambienceVolumeSlider.SetValue(normalized);
        }
    }

    public float SFXVolume
    {
        get { return sfxVolumeSlider.NormalizedValue; }
        set
        {
            float normalized = sfxVolumeSlider.MaxValue * value;
            sfxVolumeSlider.SetValue(normalized);
        }
    }

    public float UIVolume
    {
        get { return uiVolumeSlider.NormalizedValue; }
        set
        {
            float normalized = uiVolumeSlider.MaxValue * value;
            uiVolumeSlider.SetValue(normalized);
        }
    }

    /// <summary>
    /// The VCA handles used by ApplyVolumeToMixer are filled here, so this must run before any
    /// slider change or Load reaches the mixer.
    /// </summary>
    public override void SettingStart()
    {
        base.SettingStart();
        InitializeDropdowns();

        VCA_Master = FMODUnity.RuntimeManager.GetVCA("vca:/master");
        VCA_Music = FMODUnity.RuntimeManager.GetVCA("vca:/music");
        VCA_Ambience = FMODUnity.RuntimeManager.GetVCA("vca:/ambience");
        VCA_SFX = FMODUnity.RuntimeManager.GetVCA("vca:/sfx");
        VCA_UI = FMODUnity.RuntimeManager.GetVCA("vca:/ui");

        // The slider value passed to the listener is ignored; each change reapplies all five
        // volumes.
        masterVolumeSlider.SliderEvent.AddListener(a => OnSliderValueChanged());
        musicVolumeSlider.SliderEvent.AddListener(a => OnSliderValueChanged());
        ambienceVolumeSlider.SliderEvent.AddListener(a => OnSliderValueChanged());
        sfxVolumeSlider.SliderEvent.AddListener(a => OnSliderValueChanged());
        uiVolumeSlider.SliderEvent.AddListener(a => OnSliderValueChanged());
    }

    public override void Save(RGD_Settings settings)
    {
        base.Save(settings);

        RGD_Settings_Audio audio = settings.audio;

        audio.masterVolume = MasterVolume;
        audio.musicVolume = MusicVolume;
        audio.ambienceVolume = AmbienceVolume;
        audio.sfxVolume = SFXVolume;
        audio.uiVolume = UIVolume;

        audio.musicRateDropdownIndex = musicRateDropdown.value;
    }

    public override void Load(RGD_Settings settings)
    {
        base.Load(settings);

        // Makes sure the dropdown has its localized options before the saved index is assigned to
        // it.
        InitializeDropdowns();

        RGD_Settings_Audio audio = settings.audio;

        MasterVolume = audio.masterVolume;
        MusicVolume = audio.musicVolume;
        AmbienceVolume = audio.ambienceVolume;
        SFXVolume = audio.sfxVolume;
        UIVolume = audio.uiVolume;

        musicRateDropdown.value = audio.musicRateDropdownIndex;

        musicRateDropdown.RefreshShownValue();

        // Only the first Load defers the mixer update, by 0.5 seconds through Invoke on LateLoad;
        // every later Load applies the volumes immediately.
        if (firstTime)
        {
            firstTime = false;
            Invoke("LateLoad", 0.5f);
        }
        else
        {
            ApplyVolumeToMixer();
        }
    }

    /// <summary>
    /// Cleared by the first Load, so the delayed mixer update happens only once per instance.
    /// </summary>
    private bool firstTime = true;

    private void LateLoad()
    {
        ApplyVolumeToMixer();
    }

    private void InitializeDropdowns()
    {
        // Options are rebuilt through the localization component only when the list is empty, so
        // repeated calls leave existing options alone.
        if(musicRateDropdown.options.Count == 0)
        {
           musicRateDropdown.GetComponent<LocalizeDropdownDravelin>().UpdateLocalization();
        }
    }

    private void ApplyVolumeToMixer()
    {
        VCA_Master.setVolume(MasterVolume);
        VCA_Music.setVolume(MusicVolume);
        VCA_Ambience.setVolume(AmbienceVolume);
        VCA_SFX.setVolume(SFXVolume);
        VCA_UI.setVolume(UIVolume);
    }

    private void OnSliderValueChanged()
    {
        ApplyVolumeToMixer();
    }

    public void OnMusicRateDropdownChanged()
    {
        SoundManager soundManager = ComponentManager<SoundManager>.Value;

        if(soundManager != null)
        {
            // Index 0 gives rate 0, and indexes 1 to 4 give 0.5, 4, 16 and 32; an index outside 0
            // to 4 keeps 0, and the default index 3 yields 16.
            float rate = 0f;

            switch(musicRateDropdown.value)
            {
                case 0:
                    rate = 0f;
                    break;
                case 1:
                    rate = 0.5f;
                    break;
                case 2:
                    rate = 4f;
                    break;
                case 3:
                    rate = 16f;
                    break;
                case 4:
                    rate = 32f;
                    break;
            }

            // Sent as the playbackrate parameter on the music emitter; nothing is sent when
            // SoundManager is missing.
            soundManager.eventEmitter_Music.SetParameter("playbackrate", rate);
        }
        else
        {
            Debug.Log("Can't apply musicrate from audiosettingsbox because soundmanager was null");
        }
    }
}

[System.Serializable]
public class RGD_Settings_Audio : SerializableBehaviour
{
    public float masterVolume;
    public float musicVolume;
    public float ambienceVolume;
    public float sfxVolume;
    public float uiVolume;

    public int musicRateDropdownIndex;

    /// <summary>
    /// The default constructor applies the same defaults as the deserialization callback, so a new
    /// settings object starts at full volume.
    /// </summary>
    public RGD_Settings_Audio() : base()
    {
        //INIT VALUES TO DEFAULT
        SetDefaults(new StreamingContext());
    }

    /// <summary>
    /// Keys written here must match the names the deserializing constructor switches on.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("MasterVolume", masterVolume);
        info.AddValue("MusicVolume", musicVolume);
        info.AddValue("AmbienceVolume", ambienceVolume);
        info.AddValue("SFXVolume", sfxVolume);
        info.AddValue("UIVolume", uiVolume);

        info.AddValue("MusicRateDropdown", musicRateDropdownIndex);
    }

    public RGD_Settings_Audio(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        // Reads entries by name, so their order in the stream does not matter, and unrecognized
        // keys are skipped.
        SerializationInfoEnumerator enumerator = info.GetEnumerator();

        while (enumerator.MoveNext())
        {
            switch (enumerator.Current.Name)
            {
                case "MasterVolume":
                    masterVolume = (float)enumerator.Current.Value;
                    break;
                case "MusicVolume":
                    musicVolume = (float)enumerator.Current.Value;
                    break;
                case "AmbienceVolume":
                    ambienceVolume = (float)enumerator.Current.Value;
                    break;
                case "SFXVolume":
                    sfxVolume = (float)enumerator.Current.Value;
                    break;
                case "UIVolume":
                    uiVolume = (float)enumerator.Current.Value;
                    break;
                case "MusicRateDropdown":
                    musicRateDropdownIndex = (int)enumerator.Current.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// Defaults are 1.0 (full) for every volume and music rate index 3, which maps to rate 16 in
    /// OnMusicRateDropdownChanged.
    /// </summary>
    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        //INIT VALUES TO DEFAULT
        masterVolume = 1.0f;
        musicVolume = 1.0f;
        ambienceVolume = 1.0f;
        sfxVolume = 1.0f;
        uiVolume = 1.0f;
        musicRateDropdownIndex = 3;
    }
}
