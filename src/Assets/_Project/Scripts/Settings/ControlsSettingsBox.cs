/*
 * Controls options tab: a sensitivity slider with a one-decimal label, invert-Y and toggle-run
 * checkboxes, and the KeybindInterface children found under it. Save copies these into
 * RGD_Settings_Controls, storing one keybind per interface in child order. Load restores them and
 * matches each interface to a saved keybind by identifier, or resets it to its default keys. It
 * then rebuilds the global MyInput.Keybinds table from the result.
 */
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class ControlsSettingsBox : OptionsMenuBox
{
    [SerializeField][Header("Components")] private Slider sensitivitySlider;
    [SerializeField] private Text sensitivityText;
    [SerializeField] private Toggle mouseInvertYToggle;
    [SerializeField] private Toggle toggleRunToggle;
    [SerializeField] private ColorBlock colorblock;

    private KeybindInterface[] keybindInterfaces;

    public float MouseSensitivity
    {
        get { return sensitivitySlider.value; }
        set { sensitivitySlider.value = value; }
    }

    public bool InvertMouseY
    {
        get { return mouseInvertYToggle.isOn; }
    }

    public bool RunToggle
    {
        get { return toggleRunToggle.isOn;}
    }

    void Start()
    {
        // The event value is ignored; the handler reads the slider itself to refresh the label.
        sensitivitySlider.onValueChanged.AddListener(a => OnSensitivitySliderChange());

        InitializeKeybindInterfaces();
    }

    public override void Save(RGD_Settings settings)
    {
        base.Save(settings);

        RGD_Settings_Controls controls = settings.controls;

        controls.mouseSensitivity = MouseSensitivity;
        controls.invertMouseY = InvertMouseY;
        controls.toggleRun = RunToggle;

        // The array is rebuilt on every save and sized to the interface count, so saved keybinds
        // whose identifier has no interface are not kept.
        controls.keybinds = new Keybind[keybindInterfaces.Length];

        for (int i = 0; i < controls.keybinds.Length; i++)
        {
            KeybindInterface keybindInterface = keybindInterfaces[i];

            controls.keybinds[i] = keybindInterface.Keybind;
        }
    }

    /// <summary>
    /// Loads in the userdata
    /// </summary>
    public override void Load(RGD_Settings settings)
    {
        base.Load(settings);

        RGD_Settings_Controls controls = settings.controls;

        toggleRunToggle.isOn = controls.toggleRun;

        mouseInvertYToggle.isOn = controls.invertMouseY;
        sensitivitySlider.value = controls.mouseSensitivity;
        // Setting the slider to its current value fires no change event, so the label is refreshed
        // explicitly.
        OnSensitivitySliderChange();

        // Load can run before Start, so the interfaces are gathered here if Start has not done it
        // yet.
        if (keybindInterfaces == null)
        {
            InitializeKeybindInterfaces();
        }

        // The global keybind table is cleared and refilled, so after each load it holds one entry
        // per interface.
        MyInput.Keybinds.Clear();
        for (int i = 0; i < keybindInterfaces.Length; i++)
        {
            KeybindInterface keybindInterface = keybindInterfaces[i];
            
            bool foundKeybind = false;
            
            if (controls.keybinds != null)
            {
                // Takes the first saved keybind whose identifier matches; with no saved array or
                // no match, the interface falls back to its default keys.
                for (int j = 0; j < controls.keybinds.Length; j++)
                {
                    Keybind keybind = controls.keybinds[j];

                    if (keybindInterface.Identifier == keybind.Identifier)
                    {
                        foundKeybind = true;
                        keybindInterface.Set(keybind);
                        break;
                    }
                }
            }

            if (!foundKeybind)
            {
                keybindInterface.SetDefaultKeys();
            }

            MyInput.Keybinds.Add(keybindInterface.Identifier, keybindInterface.Keybind);
        }
    }

    public void SetKeybindsToDefaultValue()
    {
        // Relies on keybindInterfaces having been gathered by Start or Load beforehand.
        for (int i = 0; i < keybindInterfaces.Length; i++)
        {
            KeybindInterface keybindInterface = keybindInterfaces[i];
            keybindInterface.SetDefaultKeys();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    private void InitializeKeybindInterfaces()
    {
        keybindInterfaces = GetComponentsInChildren<KeybindInterface>(true);
        for (int i = 0; i < keybindInterfaces.Length; i++)
        {
            keybindInterfaces[i].Initialize(colorblock);
        }
    }

    public void OnSensitivitySliderChange()
    {
        // F1 formats with one decimal, so 2.37 shows as 2.4; the decimal separator follows the
        // current culture.
        sensitivityText.text = sensitivitySlider.value.ToString("F1");
    }
}


[System.Serializable]
public class RGD_Settings_Controls : SerializableBehaviour
{
    public float mouseSensitivity;
    public bool invertMouseY;
    public bool toggleRun;

    public Keybind[] keybinds;


    /// <summary>
    /// New objects get sensitivity 1, both toggles off and no keybinds, which makes Load give every
    /// interface its default keys.
    /// </summary>
    public RGD_Settings_Controls() : base()
    {
        //INIT VALUES TO DEFAULT
        SetDefaults(new StreamingContext());
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext sc)
    {
        base.GetObjectData(info, sc);

        info.AddValue("MouseSensitivity", mouseSensitivity);
        info.AddValue("InvertMouseY", invertMouseY);
        info.AddValue("Keybinds", keybinds);
        info.AddValue("ToggleRun", toggleRun);
    }

    public RGD_Settings_Controls(SerializationInfo info, StreamingContext sc) : base(info, sc)
    {
        // Reads entries by name, so key order is irrelevant, and unknown keys are skipped.
        SerializationInfoEnumerator enumerator = info.GetEnumerator();

        while (enumerator.MoveNext())
        {
            switch (enumerator.Current.Name)
            {
                case "MouseSensitivity":
                    mouseSensitivity = (float)enumerator.Current.Value;
                    break;
                case "InvertMouseY":
                    invertMouseY = (bool)enumerator.Current.Value;
                    break;
                case "Keybinds":
                    keybinds = (Keybind[])enumerator.Current.Value;
                    break;
                case "ToggleRun":
                    toggleRun = (bool)enumerator.Current.Value;
                    break;
            }
        }
    }

    [OnDeserializing]
    protected override void SetDefaults(StreamingContext sc)
    {
        //INIT VALUES TO DEFAULT
        mouseSensitivity = 1;
        invertMouseY = false;
        keybinds = null;
        toggleRun = false;
    }
}
