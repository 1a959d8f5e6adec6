/*
 * Spawns its entity on the host when a player collider enters the trigger, but only while the
 * spawner holds no entity reference, dead or alive.
 */
using UnityEngine;



public class LandmarkEntitySpawner_Trigger : LandmarkEntitySpawner
{
    void OnTriggerEnter(Collider other)
    {
        if (!Dravelin_Network.IsHost)
        {
            return;
        }

        if (spawnedEntityBehaviour != null)
        {
            return;
        }

        if (other.CompareTag("Player") && other.GetComponent<Network_Player>() != null)
        {
            CreateEntity();
        }
    }
}
