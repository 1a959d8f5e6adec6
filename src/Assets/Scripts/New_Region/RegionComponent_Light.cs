/*
 * Fades groups of lights in and out depending on whether the player is inside any of the group's
 * subregions. Awake records each light's starting intensity and optionally zeroes it; Update then
 * moves every enabled light toward that recorded value while the player is inside, or toward zero
 * otherwise, reading the playerIsWithinSubregion flags RegionManager sets.
 */
using System;
using UnityEngine;

public class RegionComponent_Light : MonoBehaviour
{
    [Serializable]
    public class LightData
    {
        public Light light;
        public bool disableIntensityAtStart;
        /// <summary>
        /// Filled in Awake from the light's intensity; the serialized value is overwritten.
        /// </summary>
        [HideInInspector] public float initialIntensity = 1;
        public float lerpSpeed = 1;
    }

    [Serializable]
    public class LightRegionData
    {
        public LightData[] lightDatas;
        public Subregion[] subregions;
    }

    public LightRegionData[] lightRegionData;

    private void Awake()
    {
        foreach (LightRegionData lightGroup in lightRegionData)
        {
            if (lightGroup == null) continue;

            foreach(LightData lightData in lightGroup.lightDatas)
            {
                lightData.initialIntensity = lightData.light.intensity;
                if (lightData.disableIntensityAtStart)
                {
                    lightData.light.intensity = 0;
                }
            }
        }
    }

    public void Update()
    {
        foreach (LightRegionData lightGroup in lightRegionData)
        {
            if (lightGroup == null) continue;

            bool isInRegion = false;
            foreach(var region in lightGroup.subregions)
            {
                if (region.playerIsWithinSubregion)
                {
                    isInRegion = true;
                    break;
                }
            }

            foreach (LightData lightData in lightGroup.lightDatas)
            {
                if (lightData == null || lightData.light == null) continue;

                var foundLight = lightData.light;
                // Disabled lights are left at whatever intensity they had.
                if (!foundLight.enabled) continue;

                float initial = isInRegion ? lightData.initialIntensity : 0;
                if (foundLight.intensity != initial)
                {
                    // lerpSpeed is intensity units per second: from 0 toward 2 at speed 1 takes
                    // two seconds, never overshooting.
                    foundLight.intensity = Mathf.MoveTowards(foundLight.intensity, initial, Time.deltaTime * lightData.lerpSpeed);
                }
            }
        }
    }
}
