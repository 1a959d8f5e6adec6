/*
 * Plays a splash particle effect and a one-shot sound when the object crosses the water level
 * between frames, with upward and downward crossings enabled separately. The level comes from
 * waterPointGetter when one is assigned, else from customWaterLevel.
 */
using FMODUnity;
using UnityEngine;
using UltimateWater;

public class WaterSplash : MonoBehaviour
{
    [SerializeField] WaterPointGetter waterPointGetter;
    [SerializeField] float customWaterLevel;
    [SerializeField] bool onWayDown = true;
    [SerializeField] bool onWayUp = true;

    [SerializeField] ParticleSystem particleSystem;
    [SerializeField, EventRef] string eventRef_upSound;
    [SerializeField, EventRef] string eventRef_downSound;
    float previousPosition;

    void LateUpdate()
    {
        float waterPos = customWaterLevel;

        if (waterPointGetter != null)
        {
            waterPos = waterPointGetter.GetWaterPoint(transform.position);
        }


        if (onWayUp)
        {
            // An upward crossing means the last frame was below the level and this one is at or
            // above it; e.g. previous -0.1, now 0.05, level 0 triggers.
            if (transform.position.y >= waterPos && previousPosition < waterPos)
            {
                if (particleSystem != null)
                {
                    particleSystem.Play();
                }
                RuntimeManager.PlayOneShotSafe(eventRef_upSound, transform.position);
            }
        }

        if (onWayDown)
        {
            if (transform.position.y <= waterPos && previousPosition > waterPos)
            {
                if (particleSystem != null)
                {
                    particleSystem.Play();
                }
                RuntimeManager.PlayOneShotSafe(eventRef_downSound, transform.position);
            }
        }


        // previousPosition starts at 0, so the first frame compares against that.
        previousPosition = transform.position.y;
    }
}
