/*
 * Base weather: StartWeather records its start time and switches the sky to the weather's sky
 * profile. Unless the change is instant, it then waits out the sky and water transition times.
 * GetNormalizedTime measures progress since that start, and StopWeather does nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AzureSky;

public class Weather : MonoBehaviour
{
    public SO_Weather so_weather;

    float startTime;
    static AzureSkyController azureSky;
    protected virtual void Awake()
    {
        
    }

    protected virtual void Start()
    {
        if(azureSky == null)
        {
            azureSky = ComponentManager<AzureSkyController>.Value;
        }
    }

    public float GetNormalizedTime(float transitionDuration)
    {
        // Example: 5 seconds after start with a duration of 20 gives 0.25; times past the duration
        // clamp to 1.
        return Mathf.Clamp01((Time.time - startTime) / transitionDuration);
    }



    public virtual IEnumerator StartWeather()
    {
        startTime = Time.time;

        if(azureSky == null)
        {
            azureSky = ComponentManager<AzureSkyController>.Value;
        }

        azureSky.SetNewWeatherProfile(so_weather.skyProfile, WeatherManager.SetWeatherInstant ? 0.5f : so_weather.skyTransitionDuration);

        if (!WeatherManager.SetWeatherInstant)
        {
            yield return new WaitForSeconds(so_weather.skyTransitionDuration);
            yield return new WaitForSeconds(so_weather.waterTransitionDuration);
        }
    }

    public virtual IEnumerator StopWeather()
    {
        yield break;
    }

}
