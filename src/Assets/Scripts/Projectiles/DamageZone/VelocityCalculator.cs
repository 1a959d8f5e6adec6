/*
 * Estimates this object's speed each frame as the distance moved since the previous frame divided
 * by Time.deltaTime, and exposes it as velocityMagnitude.
 */
using UnityEngine;

public class VelocityCalculator : MonoBehaviour
{
    public float velocityMagnitude;

    Vector3 previousPosition;

    void Update()
    {
        Vector3 velocity = Vector3.zero;

        // A zero deltaTime would divide by zero, so the speed reads 0 for that frame.
        if (Time.deltaTime > 0)
        {
            velocity = (transform.position - previousPosition) / Time.deltaTime;
            velocityMagnitude = velocity.magnitude;
        }
        else
        {
            velocityMagnitude = 0;
        }
        previousPosition = transform.position;
    }
}
