/*
 * Moves its object down at sinkSpeed per second and spins it by a random vector scaled by
 * rotationSped while sinking is set.
 */
using UnityEngine;
using Steamworks;

public class Sink : MonoBehaviour
{
    [SerializeField] private float sinkSpeed;
    [SerializeField] private float rotationSped;

    [SerializeField] private bool sinking;
    public bool Sinking
    {
        get
        {
            return sinking;
        }

        set
        {
            // Picks the spin only on a false-to-true change, so repeated true assignments keep the
            // same tumble. insideUnitSphere gives a vector of length up to 1.
            if (sinking == false && value == true)
            {
                randomRotationValues = Random.insideUnitSphere;
            }
            sinking = value;
        }
    }

    Vector3 randomRotationValues;

    private void Update()
    {
        if (sinking)
        {
            transform.position += Vector3.down * sinkSpeed * Time.deltaTime;
            transform.eulerAngles += randomRotationValues * Time.deltaTime * rotationSped;
        }
    }
}
