/*
 * Makes a light flicker by easing the intensity of the Light held by a LightSingularity on the
 * same object toward a random target, and picks a new target each time a random wait runs out.
 * Start records the singularity's intensity as the base and seeds the first target and wait.
 * Update then eases toward the target, switches the Light off when it nearly reaches zero, and
 * rerolls the target when the wait expires.
 */
using UnityEngine;

public class LightFlickering : MonoBehaviour
{
    public float overallMultiplier = 1;
    public float maxReduction;
    public float maxIncrease;

    public Interval_Float rateDamping;
    public float strength;

    private float baseIntensity = 1;
    private float waitTimer = 1;
    private float intensity = 1;
    private LightSingularity lightSingularity;

    public void Start()
    {
        lightSingularity = GetComponent<LightSingularity>();

        if(lightSingularity == null)
        {
            Debug.LogError("Flicker script must have a Light Singularity on the same GameObject.");
            return;
        }

        baseIntensity = lightSingularity.currentIntensity;
        waitTimer = rateDamping.GetRandomValue();
        // Targets fall in [base - maxReduction, base + maxIncrease]. For example, base 2 with
        // reduction 0.5 and increase 1 gives 1.5 to 3.
        intensity = Random.Range(baseIntensity - maxReduction, baseIntensity + maxIncrease);
    }

    private void Update()
    {
        if (lightSingularity == null || lightSingularity.LightComponent == null)
        {
            return;
        }

        // Each frame the intensity moves by a fraction strength * deltaTime of the remaining gap.
        // With strength 5 at 0.02 s that fraction is 0.1, so 1 heading to 2 becomes 1.1.
        float desiredIntensity = Mathf.Lerp(lightSingularity.LightComponent.intensity, intensity * overallMultiplier, strength * Time.deltaTime);

        // Below 0.01 the Light is disabled and its intensity is left unchanged, rather than being
        // given a near-zero value.
        bool shouldBeActive = desiredIntensity > 0.01f;
        lightSingularity.LightComponent.SetEnabledSafe(shouldBeActive);

        if (shouldBeActive)
        {
            lightSingularity.LightComponent.intensity = desiredIntensity;
        }

        waitTimer -= Time.deltaTime;

        if (waitTimer <= 0)
        {
            intensity = Random.Range(baseIntensity - maxReduction, baseIntensity + maxIncrease);
            waitTimer = rateDamping.GetRandomValue();
        }
    }
}
