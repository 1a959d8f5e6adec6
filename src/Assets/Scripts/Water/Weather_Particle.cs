/*
 * Particle-based weather that keeps its particle controller at an offset from the local player
 * while active. StartWeather runs the base sky change, then shows and plays the particles and
 * enables the underwater script and sound; after 3 seconds, or at once if instant, it turns on
 * prewarm. StopWeather reverses this and hides the particle object after 1.5 times the first
 * system's start lifetime, so live particles can finish. Region updates from WeatherManager stop
 * or resume the particles while the weather is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weather_Particle : Weather, SceneEventInterface
{
    [SerializeField] Vector3 localOffsetFromPlayer = Vector3.zero;
    [SerializeField] ParticleController particleController;
    [SerializeField] ActivateUnderWater activeUnderWaterScript;
    [SerializeField] FMODUnity.StudioEventEmitter eventEmitter;

    Network_Player localPlayer;
    bool isActive;

    protected override void Awake()
    {
        base.Awake();

        // Particles start stopped, so nothing shows until this weather is started.
        particleController.StopParticles();
    }

    protected override void Start()
    {
        base.Start();

        localPlayer = ComponentManager<Network_Player>.Value;

        WeatherManager.OnWeatherRegionUpdated += OnRegionChanged;
    }

    private void OnDestroy()
    {
        WeatherManager.OnWeatherRegionUpdated -= OnRegionChanged;
    }

    private void Update()
    {
        if (!isActive)
            return;

        if(particleController != null && localPlayer != null)
        {
            // TransformPoint makes the offset follow the player's rotation as well as its
            // position.
            particleController.transform.position = localPlayer.transform.TransformPoint(localOffsetFromPlayer);
        }
    }

    public void OnSceneEvent(SceneEvent sceneEvent)
    {
        switch (sceneEvent)
        {
            case SceneEvent.Switch:
                if(eventEmitter != null)
                    eventEmitter.Stop();
                break;
            default:
                break;
        }
    }

    void OnRegionChanged()
    {
        //if region has a no weather particle component, we stop
        if (isActive)
        {
            if (WeatherManager.IsInNoWeatherParticleRegion)
            {
                particleController.StopParticles();
            }
            else
            {
                particleController.PlayParticles();
            }
        }
    }

    public override IEnumerator StartWeather()
    {
        if(localPlayer == null)
        {
            localPlayer = ComponentManager<Network_Player>.Value;
        }

        isActive = true;
        // Cancels a hide still pending from a recent stop, so the object is not switched off under
        // the newly started weather.
        CancelInvoke("HideParticles");

        yield return base.StartWeather();

        if (!particleController.gameObject.activeInHierarchy)
        {
            particleController.gameObject.SetActive(true);
        }

        particleController.PlayParticles();
        activeUnderWaterScript.activeScript = true;

        if(eventEmitter != null)
            eventEmitter.Play();

        if (!WeatherManager.SetWeatherInstant)
        {
            yield return new WaitForSeconds(3f);
        }

        particleController.SetPrewarmState(true);
    }

    public override IEnumerator StopWeather()
    {
        isActive = false;

        activeUnderWaterScript.activeScript = false;

        particleController.SetPrewarmState(false);
        particleController.StopParticles();

        CancelInvoke("HideParticles");
        // Example: a start lifetime of 4 seconds hides the object after 6; only the constant value
        // of the first system is read.
        Invoke("HideParticles", particleController.particleSystems[0].main.startLifetime.constant * 1.5f);

        if(eventEmitter != null)
            eventEmitter.TriggerQue();

        yield break;
    }

    void HideParticles()
    {
        particleController.gameObject.SetActive(false);
    }
}
