/*
 * Decides at random which of a fixed set of spawners may spawn. A count is rolled from
 * spawnPercent and clamped to the minimum and the optional maximum. That many random indexes are
 * picked, and each spawner's ShouldSpawn is set by whether its index was picked. Awake does this
 * before calling every spawner's AwakeCall, and OnEnable rolls it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandmarkEntityCollection : MonoBehaviour
{
    [Range(0f, 100f)]
    public float spawnPercent = 100f;
    public LandmarkEntitySpawner[] spawners;

    [SerializeField]
    private int minimumSpawnAmount;
    [SerializeField]
    private bool capSpawnAmount;
    [SerializeField]
    private int maximumSpawnAmount;

    void Awake()
    {
        InitIfSpawnersShouldSpawn();
        AwakeSpawners();
    }

    private void OnEnable()
    {
        InitIfSpawnersShouldSpawn();
    }

    #region Inspector
    void InspectorCode()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            List<uint> alreadyInList = new List<uint>();

            // Logs an error for each spawner whose spawnerIndex repeats an earlier one in the
            // array.
            for (int i = 0; i < spawners.Length; i++)
            {
                LandmarkEntitySpawner spawner = spawners[i];
                if (!alreadyInList.Contains(spawner.spawnerIndex))
                {
                    alreadyInList.Add(spawner.spawnerIndex);
                }
                else
                {
                    Debug.LogError("LandmarkEntitySpawner index duplicate ", spawner);
                }

            }
        }
    }

    #endregion

    int CalculateSpawnAmount()
    {
        int spawnAmount = 0;
        for (int i = 0; i < spawners.Length; i++)
        {
            // The integer Range gives 0 to 99, so spawnPercent 25 passes for 25 of the 100 values,
            // 100 always passes and 0 never does.
            if (UnityEngine.Random.Range(0, 100) < spawnPercent)
            {
                spawnAmount++;
            }
        }

        // The minimum wins over the cap. For example, with 0 rolled, minimumSpawnAmount 2 and
        // maximumSpawnAmount 1, the count becomes 2, because the else branch is never checked.
        if(spawnAmount < minimumSpawnAmount)
            spawnAmount = minimumSpawnAmount;
        else if (capSpawnAmount && spawnAmount > maximumSpawnAmount)
            spawnAmount = maximumSpawnAmount;

        return spawnAmount;
    }

    void InitIfSpawnersShouldSpawn()
    {
        List<int> randomIndexes = ArrayRandomizer.GenerateRandom(CalculateSpawnAmount(), 0, spawners.Length);

        for (int i = 0; i < spawners.Length; i++)
        {
            spawners[i].ShouldSpawn = randomIndexes.Contains(i);
        }
    }

    void AwakeSpawners()
    {
        for (int i = 0; i < spawners.Length; i++)
        {
            spawners[i].AwakeCall();
        }
    }

    void RandomizeSpawnerEntities()
    {
        for (int i = 0; i < spawners.Length; i++)
        {
            spawners[i].SetRandomEntityType();
        }
    }
}
