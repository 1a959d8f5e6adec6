// Stand-in for Azure[Sky]: the time of day advances with game time at a day length and the weather profile is kept; no sky is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.AzureSky
{
    [System.Serializable]
    public class AzureSkyLightingComponent
    {
        public Color[] ambientSkyGradientColor = { Color.white };
        public int ambientSkyGradientColorIndex;
        public Color[] equatorGradientColor = { Color.white };
        public int equatorGradientColorIndex;
        public Color[] groundGradientColor = { Color.white };
        public int groundGradientColorIndex;
    }

    public class AzureSkyProfile : ScriptableObject
    {
        public AzureSkyLightingComponent lighting = new AzureSkyLightingComponent();
    }

    [System.Serializable]
    public class WeatherProfile
    {
        public AzureSkyProfile Profile;
        public float TransitionTime;
    }

    [System.Serializable]
    public class AzureSkyTimeOfDayComponent
    {
        public float hour = 6f;
    }

    public class AzureSkyController : MonoBehaviour
    {
        public float dayLength = 1200f;
        public AzureSkyTimeOfDayComponent timeOfDay = new AzureSkyTimeOfDayComponent();
        public AzureSkyProfile currentDayProfile;
        public AzureSkyProfile currentWeatherProfile;
        public List<WeatherProfile> weatherProfileList = new List<WeatherProfile>();
        public float reflectionIntensity = 1f;

        private float weatherTransitionTime;

        public float weatherTransitionProgress { get; private set; } = 1f;

        public float TimelineGradientTime => timeOfDay.hour;

        private void Awake()
        {
            if (currentDayProfile == null)
            {
                currentDayProfile = ScriptableObject.CreateInstance<AzureSkyProfile>();
            }
        }

        private void Update()
        {
            if (dayLength > 0f)
            {
                timeOfDay.hour += Time.deltaTime * 24f / dayLength;
                timeOfDay.hour %= 24f;
            }
            if (weatherTransitionProgress < 1f)
            {
                weatherTransitionProgress = weatherTransitionTime > 0f ? System.Math.Min(1f, weatherTransitionProgress + Time.deltaTime / weatherTransitionTime) : 1f;
            }
        }

        public void SetNewWeatherProfile(AzureSkyProfile profile, float transitionTime)
        {
            currentWeatherProfile = profile;
            weatherTransitionTime = transitionTime;
            weatherTransitionProgress = transitionTime > 0f ? 0f : 1f;
        }

        // index 0: the gradient's first colour all day; otherwise the keys spread evenly over the day.
        public Color GetGradientValue(Color[] gradient, int index)
        {
            if (gradient == null || gradient.Length == 0)
            {
                return Color.black;
            }
            if (index == 0 || gradient.Length == 1)
            {
                return gradient[0];
            }
            float position = TimelineGradientTime / 24f * (gradient.Length - 1);
            int key = System.Math.Min((int)position, gradient.Length - 2);
            return Color.Lerp(gradient[key], gradient[key + 1], position - key);
        }
    }
}
