/*
 * A placeable block that, once placed, spawns tamed domestic animals on the host and then removes
 * itself after one second. On other peers it only deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class PlaceableAnimalEntity : Block
{
    public AI_NetworkBehaviourType animalType;

    public int spawnCount = 1;

    private static Network_Host_Entities networkHostEntities;

    private bool isPlaced;
    protected override void Start()
    {
        // Start does nothing until OnFinishedPlacement has set isPlaced.
        if (!isPlaced)
        {
            return;
        }

        base.Start();
        networkHostEntities = ComponentManager<Network_Host_Entities>.Value;
        if (Dravelin_Network.IsHost)
        {
            SpawnEntityType();
        }
        else
        {
            gameObject.SetActiveSafe(false);
        }
    }

    public override void OnFinishedPlacement()
    {
        base.OnFinishedPlacement();
        isPlaced = true;
        if (Dravelin_Network.IsHost)
        {
            StartCoroutine("RemoveBlock", 1.0f);
        }
    }

    public void SpawnEntityType()
    {
        Vector3 spawnPos = transform.position;
        for (int i = 0; i < spawnCount; i++)
        {
            // Each animal is raised 0.25 above the previous one. Example: spawnCount 3 gives
            // offsets of 0.25, 0.5 and 0.75.
            spawnPos.y += 0.25f;

            (networkHostEntities.CreateAINetworkBehaviour(animalType, spawnPos, null) as AI_NetworkBehaviour_Domestic).QuickTameLate();
        }
    }

    private IEnumerator RemoveBlock(float delay)
    {
        yield return new WaitForSeconds(delay);
        BlockCreator.RemoveBlockNetwork(this, null);
    }
}
