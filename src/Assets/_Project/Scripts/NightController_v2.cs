/*
 * Sets a Light's intensity to its starting intensity at night and to zero by day, reduced with
 * distance from the main camera. The light is switched off whenever its intensity drops to 0.05 or
 * below. Like NightLightController, it shares static sky-controller and camera references that are
 * fetched again when missing and cleared on main-menu cleanup.
 */
using UnityEngine;
using UnityEngine.AzureSky;

public class NightLightControllerV2 : MonoBehaviour, SceneEventInterface
{
    [SerializeField]
    private int fullIntensityDistance = 5;
    [SerializeField]
    private int zeroIntensityDistance = 8;
    [SerializeField]
    private float lerpSpeed = 0.25f;

    private float nightTimeStart = 19.5f;
    private float nightTimeEnd = 4.5f;
    private Light light;

    private void Start()
    {
        light = GetComponent<Light>();
        // The light's authored intensity becomes the night-time target.
        startIntensity = light.intensity;

        if (skyController == null) skyController = ComponentManager<AzureSkyController>.Value;
        if (mainCameraTransform == null) mainCameraTransform = Camera.main.transform;

        BedManager man = ComponentManager<BedManager>.Value;
        if (man != null)
        {
            nightTimeStart = man.canSleepAfterTime - 1;
            // Night begins one hour before sleeping is allowed and ends exactly at wake-up time.
            nightTimeEnd = man.wakeUpTime;
        }
    }

    public void OnSceneEvent(SceneEvent sceneEvent)
    {
        if (sceneEvent == SceneEvent.CleanupOnMainMenu)
        {
            mainCameraTransform = null;
            skyController = null;
        }
    }

    private static AzureSkyController skyController;
    private static Transform mainCameraTransform;
    private float startIntensity = 1;
    private void Update()
    {
        if(skyController != null)
        {
            if (skyController.timeOfDay.hour > nightTimeStart || skyController.timeOfDay.hour < nightTimeEnd)
            {
                SetLightIntensity(startIntensity);
            }
            else
            {
                SetLightIntensity(0);
            }
        }
        else
        {
            skyController = ComponentManager<AzureSkyController>.Value;
        }
    }

    private void SetLightIntensity(float targetLightValue)
    {
        if (mainCameraTransform == null)
        {
            Network_Player p = ComponentManager<Network_Player>.Value;
            if (p != null)
            {
                mainCameraTransform = p.Camera.transform;
            }
            return;
        }

        float finalTargetLightValue = targetLightValue;
        // By day the target is already 0, so the distance step is skipped.
        if (targetLightValue > 0)
        {
            float distanceFromPlayerToLight = Vector3.Distance(transform.position, mainCameraTransform.position);
            if (distanceFromPlayerToLight > fullIntensityDistance)
            {
                float f = (distanceFromPlayerToLight - fullIntensityDistance) / (zeroIntensityDistance - fullIntensityDistance);
                // There is no clamp here. With 5 and 8 and a start intensity of 2, a distance of
                // 6.5 gives 2 × 0.5 = 1. Beyond 8 the factor turns negative, and the check below
                // turns the light off.
                finalTargetLightValue = targetLightValue * (1 - f);
            }
        }

        if(light != null)
        {
            // Intensity is set immediately each frame rather than eased toward the target.
            light.intensity = finalTargetLightValue;
            light.SetEnabledSafe(light.intensity > 0.05f);
        }
    }
}
