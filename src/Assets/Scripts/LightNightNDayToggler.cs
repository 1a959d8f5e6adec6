/*
 * Fades a Light up to its starting intensity during a night window of the sky controller's hour,
 * and down to zero outside that window. The window bounds, the sky controller and the camera
 * transform are static, so every instance shares them. Each Start overwrites the bounds from the
 * bed manager when one exists. Update asks IsValidForIllumination each frame and calls
 * SetLightIntensity only while the light is below its starting level or above zero.
 * SetLightIntensity moves intensity at lerpSpeed per second, optionally scaled down by the
 * distance to the player's camera.
 */
using UnityEngine;
using UnityEngine.AzureSky;
using UnityEngine.UI;

public class LightNightNDayToggler : MonoBehaviour
{
    private static float nightTimeStart = 19.5f;
    private static float nightTimeEnd = 4.5f;
    private static AzureSkyController skyController;

    [SerializeField] private int fullIntensityDistance = 5;
    [SerializeField] private int zeroIntensityDistance = 8;
    [SerializeField] private float lerpSpeed = 0.25f;
    [SerializeField] private Light lightComponent;
    [SerializeField] private bool modifyIntesityByDistance;
    private static Transform mainCameraTransform;
    private float distanceModifier;
    private float originIntensity = 1;

    public void OnValidate()
    {
        if (lightComponent == null)
        {
            lightComponent = GetComponent<Light>();
        }
    }

    public void Start()
    {
        if (skyController == null)
        {
            skyController = ComponentManager<AzureSkyController>.Value;
        }

        BedManager bedManager = ComponentManager<BedManager>.Value;

        if (bedManager != null)
        {
            // A bed that allows sleep after 21 makes the window start at 20.
            nightTimeStart = bedManager.canSleepAfterTime - 1;
            nightTimeEnd = bedManager.wakeUpTime;
        }

        // The inspector intensity becomes both the level restored at night and the upper clamp for
        // every change.
        originIntensity = lightComponent.intensity;
    }
    public void Update()
    {
        if (skyController == null)
        {
            skyController = ComponentManager<AzureSkyController>.Value;
        }
        else
        {
            if (IsValidForIllumination())
            {
                if(lightComponent.intensity < originIntensity)
                {
                    SetLightIntensity(originIntensity);
                }
            }
            else
            {
                if (lightComponent.intensity > 0)
                {
                    SetLightIntensity(0);
                }
            }
        }
    }

    private void SetLightIntensity(float targetValue)
    {
        // The first call only caches the player camera and leaves intensity untouched, so fading
        // starts on a later frame.
        if (mainCameraTransform == null)
        {
            Network_Player player = ComponentManager<Network_Player>.Value;
            if (player != null)
            {
                mainCameraTransform = player.Camera.transform;
            }
            return;
        }

        if (modifyIntesityByDistance)
        {
            float distanceFromCloostNode = Vector3.Distance(transform.position, mainCameraTransform.position);


            if (distanceFromCloostNode <= fullIntensityDistance)
            {
                distanceModifier = 1.0f;
            }
            else
            {
                // This is a linear fade between the two distances. With 5 and 8, a camera 6.5 away
                // gives progress 0.5 and a modifier of 0.5. Beyond 8, the clamp gives 0.
                float fadeProgress = (distanceFromCloostNode - fullIntensityDistance) / (zeroIntensityDistance - fullIntensityDistance);

                distanceModifier = Mathf.Clamp(1.0f - fadeProgress, 0.0f, 1.0f);
            }

            // MoveTowards changes intensity by at most lerpSpeed per second. At 0.25, a fade from
            // 1 to 0 takes four seconds.
            lightComponent.intensity = Mathf.Clamp(Mathf.MoveTowards(lightComponent.intensity, targetValue * distanceModifier, Time.deltaTime * lerpSpeed), 0, originIntensity);
        }
        else
        {
            lightComponent.intensity = Mathf.Clamp(Mathf.MoveTowards(lightComponent.intensity, targetValue, Time.deltaTime * lerpSpeed), 0, originIntensity);
        }
    }

    protected virtual bool IsValidForIllumination()
    {
        // The window wraps past midnight, hence the OR. With 19.5 and 4.5, hours 20 and 3 are lit
        // and hour 12 is not.
        if (skyController.timeOfDay.hour > nightTimeStart || skyController.timeOfDay.hour < nightTimeEnd)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
