using UnityEngine;

public abstract class ParticleCollisionReciever : MonoBehaviour
{
    public abstract void OnParticleCollision(GameObject other);
}
