/*
 * Fades a LightFlickering script's overall multiplier toward full at night and toward zero by day,
 * scaled down as the main camera moves away from the light. The sky controller and camera
 * transform are static, so every instance shares them. They are looked up again when missing and
 * cleared on the main-menu cleanup event.
 */
using UnityEngine;
using UnityEngine.AzureSky;

public class NightLightController : MonoBehaviour, SceneEventInterface
{
    public LightFlickering flickeringScript;
    [SerializeField]
    private int fullIntensityDistance = 5;
    [SerializeField]
    private int zeroIntensityDistance = 8;
    [SerializeField]
    private float lerpSpeed = 0.25f;

    private float nightTimeStart = 19.5f;
    private float nightTimeEnd = 4.5f;

    private float distanceModifier;

    private void Start()
    {
        if (skyController == null) skyController = ComponentManager<AzureSkyController>.Value;
        if (mainCameraTransform == null) mainCameraTransform = Camera.main.transform;

        BedManager man = ComponentManager<BedManager>.Value;
        if (man != null)
        {
            // Night starts one hour before sleeping is allowed and ends one hour after wake-up.
            // Without a BedManager, the 19.5 and 4.5 defaults remain.
            nightTimeStart = man.canSleepAfterTime - 1;
            nightTimeEnd = man.wakeUpTime + 1;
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

    private void Update()
    {
        if (skyController != null)
        {
            // The or-test handles a night that wraps past midnight: with 19.5 and 4.5, both hour
            // 22 and hour 3 count as night.
            if (skyController.timeOfDay.hour > nightTimeStart || skyController.timeOfDay.hour < nightTimeEnd)
            {
                SetLightIntensity(1);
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

    private void SetLightIntensity(float targetValue)
    {
        // When no camera is known, this picks up the local player's camera and skips this frame's
        // change.
        if(mainCameraTransform == null)
        {
            Network_Player p = ComponentManager<Network_Player>.Value;
            if (p != null)
            {
                mainCameraTransform = p.Camera.transform;
            }
            return;
        }

        float distanceFromPlayerToLight = Vector3.Distance(transform.position, mainCameraTransform.position);
        if (distanceFromPlayerToLight > fullIntensityDistance)
        {
            // Linear falloff between the two distances. With 5 and 8, a distance of 6.5 gives f =
            // 0.5 and a modifier of 0.5; at 8 or farther the clamp gives 0.
            float f = (distanceFromPlayerToLight - fullIntensityDistance) / (zeroIntensityDistance - fullIntensityDistance);
            distanceModifier = Mathf.Clamp(1 - f, 0, 1);
        }
        else
        {
            distanceModifier = 1;
        }

        // MoveTowards limits the change to lerpSpeed per second, so at 0.25 a full swing from 0 to
        // 1 takes four seconds.
        flickeringScript.overallMultiplier = Mathf.Clamp01(Mathf.MoveTowards(flickeringScript.overallMultiplier, targetValue * distanceModifier, Time.deltaTime * lerpSpeed));
    }
}
