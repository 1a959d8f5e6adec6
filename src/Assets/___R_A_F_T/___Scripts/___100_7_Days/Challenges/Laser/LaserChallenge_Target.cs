/*
 * Takes hp off on each laser hit and plays hit particles; when hp reaches zero or less, the host
 * fires the QuestInteractable over the network, and every machine stops the particles and ignores
 * later hits.
 */
using UnityEngine;

public class LaserChallenge_Target : MonoBehaviour
{
    public ParticleSystem particlesHit;
    public int hp = 100;
    public QuestInteractable interactable;

    private bool isDestroyed;

    /// <summary>
    /// Applies laser damage to the target
    /// </summary>
    /// <param name="damage">the damage to deal</param>
    public void HitWithLaser(int damage = 1)
    {
        if (isDestroyed)
        {
            return;
        }

        hp -= damage;
        particlesHit.PlaySafe();

        if (hp <= 0)
        {
            if (Dravelin_Network.IsHost)
            {
                interactable.SendOnInteractNetwork();
            }
            isDestroyed = true;
            particlesHit.StopSafe();
        }
    }
}
