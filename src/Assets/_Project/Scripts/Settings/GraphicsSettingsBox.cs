using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GraphicsSettingsBox : OptionsMenuBox
{
    public static int OverrideScreenWidth = -1;
    public static int OverrideScreenHeight = -1;
    public static int OverrideFullScreen = -1;

    [SerializeField][Header("Components")] private Dropdown qualityDropdown;
    [SerializeField] private Dropdown waterQualityDropdown;
    [SerializeField] private Dropdown resolutionDropdown;
    [SerializeField] private Dropdown fullscreenDropdown;
    [SerializeField] private Dropdown fpsDropdown;
    [SerializeField] private Dropdown textureQualityDropdown;
    [SerializeField] private Dropdown reflectionDropdown;
    [SerializeField] private Toggle vsyncToggle;
    [SerializeField] private Toggle ambientOcclusionToggle;
    [SerializeField] private Toggle antialiasingToggle;
    [SerializeField] private Slider fovSlider;

    private Resolution[] resolutions;

    public override void SettingStart()
    {
        base.SettingStart();
        InitializeDropdowns();
    }

    public override void Save(RGD_Settings settings)
    {
        base.Save(settings);

        RGD_Settings_Graphics graphics = settings.graphics;

        graphics.overallQuality = qualityDropdown.value;
        graphics.waterQuality = waterQualityDropdown.value;
        graphics.fullscreenDropdownIndex = fullscreenDropdown.value;
        graphics.fpsIndex = fpsDropdown.value;
        graphics.textureQuality = textureQualityDropdown.value;
        graphics.reflectionDropDownValue = reflectionDropdown.value;
        graphics.vsync = vsyncToggle.isOn ? 1 : 0;
        graphics.ambientOcclusion = ambientOcclusionToggle.isOn;
        graphics.antialiasing = antialiasingToggle.isOn;
        graphics.FOVValue = Mathf.RoundToInt(fovSlider.value);

        graphics.resolutionIndex = resolutionDropdown.value;
        Resolution resolution = resolutions[resolutionDropdown.value];
        graphics.resolutionWidth = resolution.width;
        graphics.resolutionHeight = resolution.height;
        graphics.resolutionRefreshRate = resolution.refreshRate;

        if (graphics.overallQuality != QualitySettings.GetQualityLevel())
        {
            QualitySettings.SetQualityLevel(graphics.overallQuality);
        }
        graphics.shadowType = QualitySettings.shadows;
        graphics.shadowCascades = QualitySettings.shadowCascades;
        graphics.shadowDistance = QualitySettings.shadowDistance;
        graphics.shadowResolution = QualitySettings.shadowResolution;

        Apply(graphics);
    }

    public override void Load(RGD_Settings settings)
    {
        base.Load(settings);

        InitializeDropdowns();

        RGD_Settings_Graphics graphics = settings.graphics;

        qualityDropdown.value = graphics.overallQuality;
        waterQualityDropdown.value = graphics.waterQuality;
        fullscreenDropdown.value = graphics.fullscreenDropdownIndex;
        fpsDropdown.value = graphics.fpsIndex;
        textureQualityDropdown.value = graphics.textureQuality;
        reflectionDropdown.value = graphics.reflectionDropDownValue;
        vsyncToggle.isOn = graphics.vsync > 0;
        ambientOcclusionToggle.isOn = graphics.ambientOcclusion;
        antialiasingToggle.isOn = graphics.antialiasing;
        fovSlider.value = graphics.FOVValue;

        int width = graphics.resolutionWidth > 0 ? graphics.resolutionWidth : Screen.currentResolution.width;
        int height = graphics.resolutionHeight > 0 ? graphics.resolutionHeight : Screen.currentResolution.height;
        int index = System.Array.FindIndex(resolutions, r => r.width == width && r.height == height);
        resolutionDropdown.value = index >= 0 ? index : resolutions.Length - 1;
        resolutionDropdown.RefreshShownValue();

        Apply(graphics);
    }

    private void InitializeDropdowns()
    {
        if (resolutions != null)
        {
            return;
        }

        resolutions = Screen.resolutions;
        resolutionDropdown.options = resolutions.Select(r => new Dropdown.OptionData(r.ToString())).ToList();
        qualityDropdown.options = QualitySettings.names.Select(n => new Dropdown.OptionData(n)).ToList();
    }

    private void Apply(RGD_Settings_Graphics graphics)
    {
        QualitySettings.SetQualityLevel(graphics.overallQuality);
        QualitySettings.shadows = graphics.shadowType;
        QualitySettings.shadowCascades = graphics.shadowCascades;
        QualitySettings.shadowDistance = graphics.shadowDistance;
        QualitySettings.shadowResolution = graphics.shadowResolution;
        QualitySettings.vSyncCount = graphics.vsync;
        QualitySettings.antiAliasing = graphics.antialiasing ? 2 : 0;
        QualitySettings.masterTextureLimit = System.Math.Max(0, textureQualityDropdown.options.Count - 1 - graphics.textureQuality);

        Resolution resolution = resolutions[resolutionDropdown.value];
        int width = OverrideScreenWidth > 0 ? OverrideScreenWidth : resolution.width;
        int height = OverrideScreenHeight > 0 ? OverrideScreenHeight : resolution.height;
        bool fullscreen = OverrideFullScreen >= 0 ? OverrideFullScreen != 0 : graphics.fullscreenDropdownIndex != 0;
        Screen.SetResolution(width, height, fullscreen);
    }
}
