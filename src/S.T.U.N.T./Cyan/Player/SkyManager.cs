/*
 * Blends the scene's ambient sky, equator and ground colours and the reflection intensity every
 * LateUpdate. The blend moves toward either the sky profile's current gradients or a colour group
 * mixed from environment-probe subregions around the local camera. That mix is recomputed only
 * when RegionManager raises OnRegionUpdate, and it is cached in
 * lastCalculatedEnvironmentColorGroup; a null cache means the sky profile colours are used.
 * CalculateLightFromPosition weights each probe region by its normalized distance to the camera
 * and tops the weights up to 1 with the sky colours. AverageColorsWeightBased then merges the
 * entries by a root-mean-square per channel. A global shader float is also set each frame from the
 * probe region or from the ambient sky brightness.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkyManager : MonoBehaviour {
    public static float normalizedDistanceToZone;
    public UnityEngine.AzureSky.AzureSkyController skyController;
    public static bool UsingCustomEnvironmentLight = false;
    public static ReflectionType ReflectionMode = ReflectionType.Resolution8;
    /// <summary>
    /// Indexed by the integer value of ReflectionMode, so mode 0 gives 0 and mode 3 gives 32; an
    /// enum value above 3 would fall outside this array.
    /// </summary>
    private static int[] ReflectionResolutions = new int[] { 0, 8, 16, 32 };
    public static int DesiredReflectionResolution {
        get {
            return ReflectionResolutions [(int)ReflectionMode];
        }
    }
    [SerializeField]
    private float lerpAmbientSpeed = 3.0f;
    [SerializeField, Range (0, 1)]
    private float defaultReflectionIntensity = 1.0f;

    /// <summary>
    /// Refreshed from the sky profile every LateUpdate and passed to CalculateLightFromPosition as
    /// the fallback colours, so a probe mix uses the sky colours that were current at the last
    /// region update.
    /// </summary>
    private EnvironmentProbe_ColorGroup currentSkyColorGroup = new EnvironmentProbe_ColorGroup ();
    /// <summary>
    /// Null when no probe region contributes; HandleEnvironmentLight then targets
    /// currentSkyColorGroup instead.
    /// </summary>
    private EnvironmentProbe_ColorGroup lastCalculatedEnvironmentColorGroup;
    /// <summary>
    /// Probe component whose particleIntensityModifier drives the LightMultiply shader value; when
    /// it is null, that value comes from the ambient sky brightness instead.
    /// </summary>
    private SubregionComponent_EnvironmentProbe lastCalculatedEnvironmentProbeRegion;

    private void Awake () {
        // From here on, every region update recomputes the probe mix through OnRegionUpdate.
        RegionManager.OnRegionUpdate += OnRegionUpdate;
    }

    private void LateUpdate () {
        // Runs before CalculateRegionShaderDarkness, so the darkness read from
        // RenderSettings.ambientSkyColor reflects this frame's blend.
        HandleEnvironmentLight ();
        CalculateRegionShaderDarkness ();
    }

    private void HandleEnvironmentLight () {
        UnityEngine.AzureSky.AzureSkyLightingComponent _lighting = skyController.currentDayProfile.lighting;
        if (_lighting != null) {
            // Sampled every frame even while a probe mix is active, so the fallback colours and
            // the probe defaults follow the time of day.
            currentSkyColorGroup.skyColor = skyController.GetGradientValue (_lighting.ambientSkyGradientColor, _lighting.ambientSkyGradientColorIndex);
            currentSkyColorGroup.equatorColor = skyController.GetGradientValue (_lighting.equatorGradientColor, _lighting.equatorGradientColorIndex);
            currentSkyColorGroup.groundColor = skyController.GetGradientValue (_lighting.groundGradientColor, _lighting.groundGradientColorIndex);
        }

        UsingCustomEnvironmentLight = lastCalculatedEnvironmentColorGroup != null;

        Color _ambientSkyColor = UsingCustomEnvironmentLight ? lastCalculatedEnvironmentColorGroup.skyColor : currentSkyColorGroup.skyColor;
        Color _ambientEquatorColor = UsingCustomEnvironmentLight ? lastCalculatedEnvironmentColorGroup.equatorColor : currentSkyColorGroup.equatorColor;
        Color _ambientGroundColor = UsingCustomEnvironmentLight ? lastCalculatedEnvironmentColorGroup.groundColor : currentSkyColorGroup.groundColor;

        // Each frame closes a fraction deltaTime * lerpAmbientSpeed of the remaining gap; at 60
        // fps and speed 3 that fraction is 0.05, so the colours ease toward a new target instead
        // of jumping. Color.Lerp clamps the fraction at 1 on long frames.
        RenderSettings.ambientSkyColor = Color.Lerp (RenderSettings.ambientSkyColor, _ambientSkyColor, Time.deltaTime * lerpAmbientSpeed);
        RenderSettings.ambientEquatorColor = Color.Lerp (RenderSettings.ambientEquatorColor, _ambientEquatorColor, Time.deltaTime * lerpAmbientSpeed);
        RenderSettings.ambientGroundColor = Color.Lerp (RenderSettings.ambientGroundColor, _ambientGroundColor, Time.deltaTime * lerpAmbientSpeed);

        // With this cheat on, reflections come from the skybox at full intensity and the probe
        // reflection modifiers are ignored.
        if (Cheat.ForceReflectionsOff) {
            //Turn off all reflections 
            if (RenderSettings.defaultReflectionMode != UnityEngine.Rendering.DefaultReflectionMode.Skybox) {
                RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Skybox;
            }

            if (RenderSettings.reflectionIntensity != 1.0f) {
                RenderSettings.reflectionIntensity = 1.0f;
            }
        } else {
            if (RenderSettings.defaultReflectionMode != UnityEngine.Rendering.DefaultReflectionMode.Custom) {
                RenderSettings.defaultReflectionMode = UnityEngine.Rendering.DefaultReflectionMode.Custom;
            }
            // Mode 0 uses the sky controller's own intensity and any other mode uses the inspector
            // value; each case then applies its own probe modifier below.
            float _reflection = (int)ReflectionMode == 0 ? skyController.reflectionIntensity : defaultReflectionIntensity;
            //Modify the reflection to either the defined or overridden
            if (UsingCustomEnvironmentLight) {
                if ((int)ReflectionMode == 0) {
                    _reflection *= lastCalculatedEnvironmentColorGroup.reflectionModifierNone;
                } else {
                    _reflection *= lastCalculatedEnvironmentColorGroup.reflectionModifier;
                }
            }

            if (RenderSettings.reflectionIntensity != _reflection) {
                RenderSettings.reflectionIntensity = _reflection;
            }
        }
    }

    private void CalculateRegionShaderDarkness () {
        float _darkness = 0;
        if (lastCalculatedEnvironmentProbeRegion == null) {
            // Without a probe region, the HSV value of the blended ambient sky colour (its
            // brightest RGB channel) is used; for example, ambient (0.2, 0.4, 0.1) gives 0.4.
            Color.RGBToHSV (RenderSettings.ambientSkyColor, out float _, out float _, out float _value);
            _darkness = _value;
        } else {
            _darkness = lastCalculatedEnvironmentProbeRegion.probeSettings.particleIntensityModifier;
        }

        // Sets a global shader property, so any shader that declares LightMultiply receives the
        // value.
        Shader.SetGlobalFloat ("LightMultiply", _darkness);
    }

    private void OnRegionUpdate () {
        Transform _cameraTransform = Network_Player.LocalPlayerCameraTransform;
        if (_cameraTransform != null) {
            // Needs the local player's camera; until it exists, the previous mix (initially null)
            // stays in place.
            lastCalculatedEnvironmentColorGroup = CalculateLightFromPosition (_cameraTransform.position, currentSkyColorGroup, skyController.TimelineGradientTime);
            UsingCustomEnvironmentLight = lastCalculatedEnvironmentColorGroup != null;
        }
    }

    public void EnterZone () {

    }

    public void ExitZone () {

    }

    private EnvironmentProbe_ColorGroup CalculateLightFromPosition (Vector3 position, EnvironmentProbe_ColorGroup defaultColorGroup, float currentTime) {
        List<EnvironmentProbe_ColorWeight> _colors = new List<EnvironmentProbe_ColorWeight> ();

        _colors.Clear ();
        // Sum of the positive normalized distances; it decides whether the sky colours are added
        // as a filler weight.
        float _totalDistanceNormalizd = 0.0f;
        bool _foundProbe = false;
        // The last subregion in iteration order that carries a probe component becomes
        // lastCalculatedEnvironmentProbeRegion; the field is cleared only for probe-less regions
        // met before any probe.
        foreach (var region in RegionManager.CurrentSubregions) {
            SubregionComponent_EnvironmentProbe _comp = region.GetSubRegionComponent<SubregionComponent_EnvironmentProbe> ();
            if (!_foundProbe && _comp == null) {
                lastCalculatedEnvironmentProbeRegion = null;
            }

            if (_comp != null) {
                _foundProbe = true;
                lastCalculatedEnvironmentProbeRegion = _comp;
                //Determine the normalized distance to the point the player is in
                float _normalizedDistance = region.regionArea.GetNormalizedDistanceToPoint (position);
                // A region whose normalized distance is 0 or below still sets the probe region but
                // adds no colour.
                if (_normalizedDistance > 0) {
                    _totalDistanceNormalizd += _normalizedDistance;

                    //Get the data for color indexing
                    EnvironmentProbe_ColorWeight _weight = new EnvironmentProbe_ColorWeight (
                        _comp.probeSettings.customAmbientColors ? _comp.GetSkyColor (currentTime) : defaultColorGroup.skyColor * _comp.probeSettings.ambientModifier,
                        _comp.probeSettings.customAmbientColors ? _comp.GetEquatorColor (currentTime) : defaultColorGroup.equatorColor * _comp.probeSettings.ambientModifier,
                        _comp.probeSettings.customAmbientColors ? _comp.GetGroundColor (currentTime) : defaultColorGroup.groundColor * _comp.probeSettings.ambientModifier,
                        _comp.probeSettings.reflectionMultiplier,
                        _comp.probeSettings.reflectionMultiplierNone,
                        _normalizedDistance);
                    // Probes with customAmbientColors sample their own gradients at currentTime;
                    // others scale the fallback colours by ambientModifier. Each entry also
                    // carries the probe's two reflection multipliers and uses its normalized
                    // distance as the weight.
                    _colors.Add (_weight);
                }
            }
        }
        // No contributing probe, so null tells HandleEnvironmentLight to fall back to the sky
        // colours.
        if (_totalDistanceNormalizd == 0) {
            return null;
        }

        // The sky colours fill the remaining weight with reflection modifiers of 1; for example,
        // one probe at 0.3 adds a default entry weighted 0.7. A total of 1 or more adds no default
        // entry.
        if (_totalDistanceNormalizd < 1) {
            //Add the default
            _colors.Add (new EnvironmentProbe_ColorWeight (
                        defaultColorGroup.skyColor,
                        defaultColorGroup.equatorColor,
                        defaultColorGroup.groundColor,
                        1,
                        1,
                        1 - _totalDistanceNormalizd));
        }

        return AverageColorsWeightBased (_colors.ToArray ());
    }

    private EnvironmentProbe_ColorGroup AverageColorsWeightBased (params EnvironmentProbe_ColorWeight[] colorWeights) {
        // A single entry skips averaging and is returned through its ColorGroupWeighted.
        if (colorWeights.Length == 1) {
            return colorWeights [0].ColorGroupWeighted;
        }
        // Starts from black; the colour channels then accumulate sums of squares, which hold
        // values far above 1 until they are converted back below.
        EnvironmentProbe_ColorGroup _finalResult = new EnvironmentProbe_ColorGroup (Color.black, Color.black, Color.black, 1.0f, 1.0f);

        float _reflectionModifier = 0;
        float _reflectionModifierNone = 0;

        foreach (var colorWeight in colorWeights) {
            _reflectionModifier += colorWeight.ReflectionModifierWeighted;
            _reflectionModifierNone += colorWeight.ReflectionModifierNoneWeighted;
            // Each weighted channel is scaled to 0–255 and squared; a weighted red of 0.5 adds
            // 127.5² = 16256.25.
            _finalResult.skyColor.r += Mathf.Pow (255 * colorWeight.SkyColorWeighted.r, 2);
            _finalResult.skyColor.g += Mathf.Pow (255 * colorWeight.SkyColorWeighted.g, 2);
            _finalResult.skyColor.b += Mathf.Pow (255 * colorWeight.SkyColorWeighted.b, 2);

            _finalResult.equatorColor.r += Mathf.Pow (255 * colorWeight.EquatorColorWeighted.r, 2);
            _finalResult.equatorColor.g += Mathf.Pow (255 * colorWeight.EquatorColorWeighted.g, 2);
            _finalResult.equatorColor.b += Mathf.Pow (255 * colorWeight.EquatorColorWeighted.b, 2);

            _finalResult.groundColor.r += Mathf.Pow (255 * colorWeight.GroundColorWeighted.r, 2);
            _finalResult.groundColor.g += Mathf.Pow (255 * colorWeight.GroundColorWeighted.g, 2);
            _finalResult.groundColor.b += Mathf.Pow (255 * colorWeight.GroundColorWeighted.b, 2);
        }
        // The reflection modifiers are a plain mean of the weighted values, clamped to 0..1, with
        // no squaring.
        _finalResult.reflectionModifier = Mathf.Clamp01 (_reflectionModifier / colorWeights.Length);
        _finalResult.reflectionModifierNone = Mathf.Clamp01 (_reflectionModifierNone / colorWeights.Length);

        // Mean of the squares, followed by a square root below; weighted reds of 0.5 and 0.1 give
        // (16256.25 + 650.25) / 2 = 8453.25, whose root is about 91.94 on the 0–255 scale.
        _finalResult.skyColor /= colorWeights.Length;
        _finalResult.equatorColor /= colorWeights.Length;
        _finalResult.groundColor /= colorWeights.Length;
        // The root is passed to Helper.MapValue with the bounds 0, 255 and 0, 1; alpha is then
        // forced to 1 because the divided alpha is not meaningful.
        _finalResult.skyColor.r = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.skyColor.r), 0, 1);
        _finalResult.skyColor.g = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.skyColor.g), 0, 1);
        _finalResult.skyColor.b = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.skyColor.b), 0, 1);
        _finalResult.skyColor.a = 1;

        _finalResult.equatorColor.r = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.equatorColor.r), 0, 1);
        _finalResult.equatorColor.g = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.equatorColor.g), 0, 1);
        _finalResult.equatorColor.b = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.equatorColor.b), 0, 1);
        _finalResult.equatorColor.a = 1;

        _finalResult.groundColor.r = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.groundColor.r), 0, 1);
        _finalResult.groundColor.g = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.groundColor.g), 0, 1);
        _finalResult.groundColor.b = Helper.MapValue (0, 255, Mathf.Sqrt (_finalResult.groundColor.b), 0, 1);
        _finalResult.groundColor.a = 1;

        return _finalResult;
    }
}

/// <summary>
/// Ambient colours plus two reflection multipliers: reflectionModifierNone applies when
/// ReflectionMode is 0 and reflectionModifier applies otherwise. The empty constructor leaves every
/// colour at zero.
/// </summary>
[System.Serializable]
public class EnvironmentProbe_ColorGroup {
    public Color skyColor;
    public Color equatorColor;
    public Color groundColor;
    public float reflectionModifier;
    public float reflectionModifierNone;

    public EnvironmentProbe_ColorGroup () {

    }

    public EnvironmentProbe_ColorGroup (Color skyColor, Color equatorColor, Color groundColor, float reflectionModifier, float reflectionModifierNone) {
        this.skyColor = skyColor;
        this.equatorColor = equatorColor;
        this.groundColor = groundColor;
        this.reflectionModifier = reflectionModifier;
        this.reflectionModifierNone = reflectionModifierNone;
    }
}
