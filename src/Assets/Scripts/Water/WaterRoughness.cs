/*
 * Blends the WaterProfileBlend weights toward targets set by the current weather and turns the
 * blend into a roughness from 0 to 1. The host computes targets each frame from WeatherManager;
 * other clients blend toward the last array passed to SetWeightMessage and do nothing until one
 * arrives. Roughness is the weighted sum of each profile's wind speed, divided by 14 and clamped,
 * and is also handed to the SoundManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UltimateWater;

public class WaterRoughnessManager : MonoBehaviour
{
    static float roughness;
    WaterProfileBlend waterProfileBlend;
    [SerializeField] public WaterProfile antiBobProfile;
    SoundManager soundManager;

    public List<float> WaterProfileWeights
    { 
        get
        {
            return waterProfileBlend._Weights;
        }
    }

    static float maxRoughness = 14;
    public static bool RoughForAnimals
    {
        get
        {
            // True above 0.6, which is a weighted wind speed above 8.4 before scaling.
            return Roughness > 0.6f;
        }
    }
    public static float Roughness
    {
        get
        {
            return roughness;
        }
        set
        {
            // Example: a weighted wind speed of 7 stores 0.5; 20 clamps to 1.
            roughness = Mathf.Clamp01(value / maxRoughness);
        }
    }
    float[] weightMessage;

    private void Awake()
    {
        if(waterProfileBlend == null)
        {
            waterProfileBlend = FindObjectOfType<WaterProfileBlend>();
        }
    }

    private void Start()
    {
        soundManager = ComponentManager<SoundManager>.Value;
    }

    private void Update()
    {
        if(!Dravelin_Network.IsHost)
        {
            LerpWater(weightMessage);
            return;
        }

        float[] weights = GetWaterWeightsFromWeather();

        LerpWater(weights);
    }

    float[] GetWaterWeightsFromWeather()
    {
        float[] desiredWeights = new float[waterProfileBlend._Profiles.Count];

        Weather currentWeather = ComponentManager<WeatherManager>.Value.GetCurrentWeather();

        if(currentWeather == null)
        {
            return null;
        }

        for (int i = 0; i< waterProfileBlend._Profiles.Count; i++)
        {
            WaterProfile waterProfile = waterProfileBlend._Profiles[i];

            // The motion sickness setting overrides the weather: only antiBobProfile gets weight
            // 1.
            if (GeneralSettingsBox.MotionSickness)
            {
                if(waterProfile == antiBobProfile)
                {
                    desiredWeights[i] = 1;
                }
                else
                {
                    desiredWeights[i] = 0;
                }

                continue;
            }

            if(waterProfile == currentWeather.so_weather.waterProfile)
            {
                if (WeatherManager.SetWeatherInstant)
                {
                    desiredWeights[i] = 1;
                }
                else
                {
                    // The new weather's profile rises from 0 to 1 over waterTransitionDuration
                    // after that weather started.
                    desiredWeights[i] = currentWeather.GetNormalizedTime(currentWeather.so_weather.waterTransitionDuration);
                }
            }
            else
            {
                if(WeatherManager.SetWeatherInstant)
                {
                    desiredWeights[i] = 0;
                    continue;
                }

                if (waterProfile == antiBobProfile)
                {
                    desiredWeights[i] = 0;
                    continue;
                }

                // Other profiles that still carry weight fade as 1 minus the same fraction; ones
                // already at 0 stay there, and antiBobProfile is pushed to 0 here.
                if(waterProfileBlend._Weights[i] > 0)
                {
                    desiredWeights[i] = 1 - currentWeather.GetNormalizedTime(currentWeather.so_weather.waterTransitionDuration);
                }
                else
                {
                    desiredWeights[i] = 0;
                }
            }
        }
        return desiredWeights;
    }

    void LerpWater(float[] weights)
    {
        if (weights == null)
            return;

        if (WeatherManager.SetWeatherInstant)
        {
            float lastRough = 0;
            for (int i = 0; i < waterProfileBlend._Weights.Count; i++)
            {
                // Roughness uses the target weights, not the blended ones, so it runs ahead of the
                // visible blend.
                lastRough += waterProfileBlend._Profiles[i].Data.WindSpeed * weights[i];
                waterProfileBlend._Weights[i] = weights[i];
            }

            Roughness = lastRough;
        }
        else
        {
            float lastRough = 0;
            for (int i = 0; i < waterProfileBlend._Weights.Count; i++)
            {
                lastRough += waterProfileBlend._Profiles[i].Data.WindSpeed * weights[i];
                // Each weight moves at most 1 per second toward its target, e.g. going from 0 to
                // 0.5 takes half a second.
                waterProfileBlend._Weights[i] = Mathf.MoveTowards(waterProfileBlend._Weights[i], weights[i], Time.deltaTime);
            }

            Roughness = lastRough;
        }

        waterProfileBlend.OnValidate();

        if(soundManager != null)
        {
            soundManager.SetOceanRoughness(Roughness);
        }
    }


    public void SetWeightMessage(float[] weightMessage)
    {
        this.weightMessage = weightMessage;
    }
}
