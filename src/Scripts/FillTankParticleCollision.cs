/*
 * On particle collisions, only the host adds fillAmount to the assigned FillCounter through its
 * networked increment; clients ignore hits.
 */
using UnityEngine;

public class FillTankParticleCollision : ParticleCollisionReciever
{
    public float fillAmount = 1f;
    public FillCounter fillCounter;

    public override void OnParticleCollision(GameObject other)
    {
        if (Dravelin_Network.IsHost == false)
        {
            return;
        }

        fillCounter.IncrementNetworked(fillAmount);
    }
}
