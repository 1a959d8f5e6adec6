using FMODUnity;
using UnityEngine;

public class OnCollisionPlaySound : MonoBehaviour
{
    public bool active;
    [EventRef, SerializeField] private string eventRef_collision;
    [SerializeField] private float minimumVelocity = 1f;
    [SerializeField] private float soundCooldown = 0.2f;

    private Rigidbody body;
    private float lastPlayTime = float.MinValue;

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!active || Time.time - lastPlayTime < soundCooldown)
        {
            return;
        }

        if (body != null && body.velocity.magnitude < minimumVelocity)
        {
            return;
        }

        lastPlayTime = Time.time;
        RuntimeManager.PlayOneShot(eventRef_collision, transform.position);
    }
}
