using System;
using System.Collections;
using FirstGearGames.SmoothCameraShaker;
using UnityEngine;
using UnityEngine.UI;

public class ScreenEffectManager : MonoBehaviour
{
    [Serializable]
    public class ScreenEffect
    {
        public float fadeInTime = 0.2f;
        public float fadeOutTime = 1f;
        [Range(0f, 1f)]
        public float maxAlpha = 1f;
    }

    [Serializable]
    public class ScreenImage
    {
        public Image image;

        private Coroutine fadeRoutine;

        public void Enable(MonoBehaviour routineOwner, ScreenEffect effect)
        {
            if (fadeRoutine != null)
            {
                routineOwner.StopCoroutine(fadeRoutine);
            }
            fadeRoutine = routineOwner.StartCoroutine(Fade(effect));
        }

        private IEnumerator Fade(ScreenEffect effect)
        {
            image.enabled = true;
            for (float time = 0f; time < effect.fadeInTime; time += Time.deltaTime)
            {
                SetAlpha(effect.maxAlpha * time / effect.fadeInTime);
                yield return null;
            }
            for (float time = 0f; time < effect.fadeOutTime; time += Time.deltaTime)
            {
                SetAlpha(effect.maxAlpha * (1f - time / effect.fadeOutTime));
                yield return null;
            }
            SetAlpha(0f);
            image.enabled = false;
            fadeRoutine = null;
        }

        private void SetAlpha(float alpha)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }

    public ScreenEffect screenEffect_Poison;
    public ScreenImage screenImage_Poison;

    private void Awake()
    {
        ComponentManager<ScreenEffectManager>.Value = this;
    }

    public void ShakeCamera(SO_CameraShaker shaker)
    {
        CameraShakerHandler.Shake(shaker.shakeData);
    }
}
