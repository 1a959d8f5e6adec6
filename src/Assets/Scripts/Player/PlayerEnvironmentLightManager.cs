using UnityEngine;
using UnityEngine.AzureSky;

public class PlayerEnvironmentLightManager : MonoBehaviour
{
    public Light pointLight;

    [Tooltip("Light intensity over the day, time 0 to 1 is midnight to midnight")]
    [SerializeField]
    private AnimationCurve intensityOverDay = new AnimationCurve();

    private AzureSkyController skyController;

    private void Start()
    {
        if (!GetComponentInParent<Network_Player>().IsLocalPlayer)
        {
            pointLight.gameObject.SetActive(false);
            enabled = false;
        }
    }

    private void Update()
    {
        if (skyController == null)
        {
            skyController = ComponentManager<AzureSkyController>.Value;
            if (skyController == null)
            {
                return;
            }
        }
        pointLight.intensity = intensityOverDay.Evaluate(skyController.timeOfDay.hour / 24f);
    }
}
