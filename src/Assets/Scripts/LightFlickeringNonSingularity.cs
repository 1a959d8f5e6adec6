/*
 * Flickers a plain Light on the same object from a coroutine instead of from Update. Each run
 * reads the light's current intensity as its base. Every frame it then eases toward a random
 * target, disables the light near zero, and rerolls the target when a random wait expires. Setting
 * stopFlickering ends the loop. Clearing it again lets Update start a fresh run, which takes
 * whatever intensity the light has at that moment as its new base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightFlickeringNonSingularity : MonoBehaviour
{
    public float overallMultiplier = 1;
    public float maxReduction;
    public float maxIncrease;

    public Interval_Float rateDamping;
    public float strength;
    public bool stopFlickering;

    Light m_light;
    /// <summary>
    /// Becomes true on the first line of DoFlicker, before its first yield, so Update never starts
    /// a second run alongside one already going.
    /// </summary>
    bool flickering;

    public void Start()
    {
        m_light = GetComponent<Light>();

        if (m_light == null)
        {
            Debug.LogError("Flicker script must have a Light Singularity on the same GameObject.");
            return;
        }

        StartCoroutine(DoFlicker());
    }

    private void Update()
    {
        if (stopFlickering == false && flickering == false)
        {
            StartCoroutine(DoFlicker());
        }
    }

    IEnumerator DoFlicker()
    {
        flickering = true;
        float baseIntensity = m_light.intensity;

        float waitTimer = rateDamping.GetRandomValue();
        float intensity = Random.Range(baseIntensity - maxReduction, baseIntensity + maxIncrease);

        while (stopFlickering == false)
        {
            waitTimer -= Time.deltaTime;

            // Unlike the singularity version, intensity is written every frame, and the enabled
            // check below reads that eased value back.
            m_light.intensity = Mathf.Lerp(m_light.intensity, intensity * overallMultiplier, strength * Time.deltaTime);

            if (m_light.intensity <= 0.01f)
            {
                m_light.SetEnabledSafe(false);
            }
            else
            {
                m_light.SetEnabledSafe(true);
            }

            if (waitTimer <= 0)
            {
                intensity = Random.Range(baseIntensity - maxReduction, baseIntensity + maxIncrease);
                waitTimer = rateDamping.GetRandomValue();
            }

            yield return null;
        }

        flickering = false;
    }
}
