/*
 * Each frame, turns streamerTransform toward facing world -Z while keeping its current up
 * direction, easing by Time.deltaTime times rotationSpeed.
 */
using UnityEngine;

public class Streamer : MonoBehaviour
{
    [SerializeField]
    private float rotationSpeed;

    [SerializeField]
    private Transform streamerTransform;

    private void Update()
    {
        Quaternion cachedTargetRotation = Quaternion.LookRotation(-Vector3.forward, streamerTransform.up);
        streamerTransform.rotation = Quaternion.Lerp(streamerTransform.rotation, cachedTargetRotation, Time.deltaTime * rotationSpeed);
    }
}
