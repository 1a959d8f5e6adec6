/*
 * Chooses, runs and syncs the active weather. Weathers come from pools keyed by WeatherPoolType;
 * region changes pick the pool, and on the host a countdown picks a new random weather from it
 * when it runs out. Every change goes through StartWeatherCoroutine, which stops the previous
 * weather, sets currentWeather, tells other players the weather's unique type, raises
 * OnWeatherChanged and waits for the new weather's StartWeather. SetWeatherInstant is a static
 * flag held for the length of that coroutine, so weathers and water roughness can skip their
 * transitions.
 */
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AzureSky;

public class WeatherManager : MonoBehaviour, SceneEventInterface
{
    [SerializeField] List<WeatherPool> weatherPools = new List<WeatherPool>();
    [SerializeField] Weather startingWeather;

    [SerializeField] Weather currentWeather;
    [SerializeField] bool changingWeather;
    [SerializeField] float nextWeatherTimer;
    public float WeatherTimer
    {
        get
        {
            return nextWeatherTimer;
        }
        set
        {
            nextWeatherTimer = value;
        }
    }
    public static Action<Weather> OnWeatherChanged;

    WeatherPoolType currentPoolType;

    Dravelin_Network network;
    Network_Host hostNetwork;
    SO_GameModeValue currentGameMode;

    public static Action OnWeatherRegionUpdated;
    public static bool SetWeatherInstant;
    public static bool IsInNoWeatherParticleRegion;

    Coroutine weatherLoopRoutine;
    Coroutine currentWeatherStartRoutine;

    private void Awake()
    {
        ComponentManager<WeatherManager>.Value = this;
        RegionManager.OnRegionUpdate += OnRegionChanged;
    }

    private void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;
        hostNetwork = ComponentManager<Network_Host>.Value;
        currentGameMode = GameModeValueManager.GetCurrentGameModeValue();

        //setup
        AzureSkyController azureSky = ComponentManager<AzureSkyController>.Value;

        // Every sky profile used by any pool is added once to the sky controller's list, with
        // transition time 1, so weathers can switch to it later.
        if (weatherPools.ContainsItems())
        {
            foreach (WeatherPool weatherPool in weatherPools)
            {
                Weather[] weathers = weatherPool.randomizer.GetAllItems<Weather>();

                if (weathers.ContainsItems())
                {
                    foreach (Weather weather in weathers)
                    {
                        //if one weather kind has two weather pools, this contains call will be handy, otherwise there will be duplicates in the weatherprofiles
                        if (azureSky.weatherProfileList.Find(p => p.Profile == weather.so_weather.skyProfile) == null)
                        {
                            azureSky.weatherProfileList.Add(new WeatherProfile
                            {
                                Profile = weather.so_weather.skyProfile,
                                TransitionTime = 1
                            });
                        }
                    }
                }
            }
        }


        if (startingWeather != null)
        {
            if (Dravelin_Network.IsHost)
            {
                // Host only: outside Creative, the starting weather is set instantly just in a new
                // or quick-start game; Creative always goes instantly to the first weather whose
                // name contains Calm.
                if (currentGameMode.gameMode != GameMode.Creative)
                {
                    //only new game or quick start should set initial weather, otherwise skip it
                    if (GameManager.IsInNewGame || GameManager.QuickStartGame)
                    {
                        SetWeather(startingWeather, true);
                    }
                }
                else
                {
                    SetWeather("Calm", true);
                }
            }
        }
        else
        {
            Debug.LogError("You must assign a starting weather to WeatherManager", gameObject);
        }
    }

    void OnDestroy()
    {
        RegionManager.OnRegionUpdate -= OnRegionChanged;
    }

    private void Update()
    {
        // Only the host advances the timer, and not in Creative, where weather changes only
        // through region changes or explicit calls.
        if (!Dravelin_Network.IsHost || currentGameMode.gameMode == GameMode.Creative)
            return;

        if (currentWeather != null)
        {
            nextWeatherTimer -= Time.deltaTime;
            if (nextWeatherTimer <= 0)
            {
                // StartWeatherCoroutine resets the timer before its first yield, and that part
                // runs inside StartCoroutine, so this fires once per expiry.
                SetWeather(GetRandomWeather(currentPoolType, true));
            }
        }
    }

    void Button_RandomWeather()
    {
        if (!Application.isPlaying)
            return;

        ActivateRandomWeather(currentPoolType);
    }

    void OnRegionChanged()
    {
        // The first subregion with a weather component picks the pool; the loop keeps going only
        // to check every subregion for the no-particle marker. With no weather component found,
        // the pool falls back to Default.
        bool foundNewWeatherPool = false;

        IsInNoWeatherParticleRegion = false;

        if (RegionManager.CurrentSubregions.ContainsItems())
        {
            foreach (var subregion in RegionManager.CurrentSubregions)
            {
                if (!foundNewWeatherPool)
                {
                    SubRegionComponent_Weather subRegionComponent_Weather = subregion.GetSubRegionComponent<SubRegionComponent_Weather>();

                    if(subRegionComponent_Weather != null)
                    {
                        ChangePoolType(subRegionComponent_Weather.weatherPoolType);

                        foundNewWeatherPool = true;
                    }
                }

                if (!IsInNoWeatherParticleRegion)
                {
                    if (subregion.GetSubRegionComponent<SubRegionComponent_NoWeatherParticle>() != null)
                    {
                        IsInNoWeatherParticleRegion = true;
                    }
                }
            }
        }

        if (!foundNewWeatherPool)
        {
            ChangePoolType(WeatherPoolType.Default);
        }

        // Raised after IsInNoWeatherParticleRegion is settled, so listeners read the final value.
        OnWeatherRegionUpdated.CallSafe();
    }

    public void OnSceneEvent(SceneEvent sceneEvent)
    {
        switch (sceneEvent)
        {
            case SceneEvent.Switch:
                // Statics outlive the scene, so subscribers and flags from it are dropped here.
                OnWeatherChanged = null;
                OnWeatherRegionUpdated = null;
                IsInNoWeatherParticleRegion = false;
                SetWeatherInstant = false;
                break;
            case SceneEvent.RegroupCleanup:
                break;
            case SceneEvent.DeathCleanup:
                break;
            default:
                break;
        }
    }

    public void SetWeather(Weather weather, bool instant = false)
    {
        if (weather == null)
            return;

        // Stopping any running change first means only one StartWeatherCoroutine runs at a time; a
        // change in progress is cut off, possibly before its StartWeather has finished.
        StopCurrentWeatherRoutine();
        weatherLoopRoutine = StartCoroutine(StartWeatherCoroutine(weather, instant));
    }

    public void SetWeather(string weatherName, bool instant = false)
    {
        foreach (var pool in weatherPools)
        {
            Weather[] weathers = pool.randomizer.GetAllItems<Weather>();

            if(weathers != null)
            {
                for (int i = 0; i < weathers.Length; i++)
                {
                    Weather w = weathers[i];
                    // Matches the first weather, across pools in list order, whose object name
                    // contains the text ignoring case; no match does nothing.
                    if (w != null && w.name.Contains(weatherName, StringComparison.OrdinalIgnoreCase))
                    {
                        SetWeather(w, instant);
                        return;
                    }
                }
            }
        }
    }

    public void SetWeather(UniqueWeatherType uniqueWeatherType, bool instant = false)
    {
        foreach (var pool in weatherPools)
        {
            var allWeathers = pool.randomizer.GetAllItems<Weather>();

            foreach (var w in allWeathers)
            {
                // The first weather with the given unique type wins; no match does nothing.
                if (w.so_weather.uniqueWeatherType == uniqueWeatherType)
                {
                    SetWeather(w, instant);
                    return;
                }
            }
        }
    }

    public Weather GetCurrentWeather()
    {
        return currentWeather;
    }

    public UniqueWeatherType GetCurrentWeatherType()
    {
        if (currentWeather == null)
            return UniqueWeatherType.Default;

        return currentWeather.so_weather.uniqueWeatherType;
    }

    void ActivateRandomWeather(WeatherPoolType newType)
    {
        SetWeather(GetRandomWeather(newType, true));
    }


    IEnumerator StartWeatherCoroutine(Weather newWeather, bool instant = false)
    {
        if(newWeather == null)
            yield break;

        SetWeatherInstant = instant;

        changingWeather = true;

        // The countdown covers a random duration plus GreatestTransitionTime, and it is set before
        // any yield, so Update sees the new value at once.
        nextWeatherTimer = newWeather.so_weather.GetRandomDuration + newWeather.so_weather.GreatestTransitionTime;

        if (currentWeather != null)
        {
            // Waits for the old weather to stop before the new one is published.
            yield return StartCoroutine(currentWeather.StopWeather());
        }

        //set current weather to new weather, so stuff that needs to pair on that can do its thing
        currentWeather = newWeather;

        if (Dravelin_Network.IsHost)
        {
            // Sent reliably to the other peers; the message carries only the weather's
            // uniqueWeatherType, as cast in its constructor.
            network.RPC(new Message_WeatherManager_SetWeather(Messages.WeatherManager_SetWeather, hostNetwork, newWeather, instant),
                Target.Other, EP2PSend.k_EP2PSendReliable, NetworkChannel.Channel_Game);
        }

        ExtensionMethods.CallSafe(OnWeatherChanged, newWeather);

        currentWeatherStartRoutine = StartCoroutine(currentWeather.StartWeather());

        yield return currentWeatherStartRoutine;

        changingWeather = false;

        // Cleared only once the new weather's StartWeather has finished, so code reading the flag
        // during the start sees the instant choice.
        SetWeatherInstant = false;
    }


    Weather GetRandomWeather(WeatherPoolType poolType,  bool excludeCurrentWeather)
    {
        // Clients never pick a weather; the null result makes SetWeather return without a change.
        if (!Dravelin_Network.IsHost)
            return null;

        // Redraws up to 100 times while the draw equals currentWeather; if every draw matches, the
        // last one is kept.
        int whileIterationLimit = 100;
        Weather newWeather = null;

        WeatherPool pool = GetPoolFromType(poolType);
        do
        {
            newWeather = pool.randomizer.GetRandomItem<Weather>();
            whileIterationLimit--;

        } while (newWeather == currentWeather && whileIterationLimit > 0);

        //if the new weather is still null, then we set it to the starting weather
        if (newWeather == null)
            newWeather = startingWeather;

        return newWeather;
    }

    WeatherPool GetPoolFromType(WeatherPoolType type)
    {
        // Returns the first pool with the type, or null if none has it.
        return weatherPools.Find(p => p.poolType == type);
    }

    void StopCurrentWeatherRoutine()
    {
        //stop all loop routines
        if(weatherLoopRoutine != null)
        {
            StopCoroutine(weatherLoopRoutine);
            weatherLoopRoutine = null;
        }
        if (currentWeatherStartRoutine != null)
        {
            StopCoroutine(currentWeatherStartRoutine);
            currentWeatherStartRoutine = null;
        }
        changingWeather = false;
    }

    void ChangePoolType(WeatherPoolType newType)
    {
        // Only a real change of pool type draws a new weather, so repeated region updates within
        // the same pool keep the current weather.
        if (currentPoolType != newType)
        {
            currentPoolType = newType;
            ActivateRandomWeather(currentPoolType);
        }
    }

}

/// <summary>
/// Pairs a pool type with the Randomizer its weathers are drawn from.
/// </summary>
[Serializable]
public class WeatherPool
{
    public WeatherPoolType poolType;
    public Randomizer randomizer;
}

[Serializable]
public class Message_WeatherManager_SetWeather : Message_NetworkBehaviour
{
    public int weatherIndex;
    public bool instant;

    public Message_WeatherManager_SetWeather(Messages type, MonoBehaviour_Network behaviour, Weather weather, bool instant) : base(type, behaviour)
    {
        // The weather travels as its UniqueWeatherType number, so receivers can tell weathers
        // apart only by that type.
        weatherIndex = (int)weather.so_weather.uniqueWeatherType;

        this.instant = instant;
    }
}
