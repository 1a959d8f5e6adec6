using System;
using System.Collections;
using UnityEngine;

public class EnvironmentLightAffector : MonoBehaviour
{
    public enum AffectorID
    {
        ElectricityWater
    }

    [Serializable]
    private class Affector
    {
        public AffectorID affectorID;
        public Light light;
        public AnimationCurve intensityCurve;
        public float duration = 1f;
    }

    [SerializeField] private Affector[] affectors = new Affector[0];

    private Coroutine affectorRoutine;

    public void PlayAffector(AffectorID affectorID)
    {
        StopAffectors();

        foreach (Affector affector in affectors)
        {
            if (affector.affectorID == affectorID)
            {
                affectorRoutine = StartCoroutine(Play(affector));
                return;
            }
        }
    }

    public void StopAffectors()
    {
        if (affectorRoutine != null)
        {
            StopCoroutine(affectorRoutine);
            affectorRoutine = null;
        }

        foreach (Affector affector in affectors)
        {
            affector.light.enabled = false;
        }
    }

    private IEnumerator Play(Affector affector)
    {
        affector.light.enabled = true;

        for (float time = 0f; time < affector.duration; time += Time.deltaTime)
        {
            affector.light.intensity = affector.intensityCurve.Evaluate(time / affector.duration);
            yield return null;
        }

        affector.light.enabled = false;
        affectorRoutine = null;
    }
}
