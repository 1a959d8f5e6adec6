using System.Collections.Generic;
using UnityEngine;

public static class ArrayRandomizer
{
    // Returns up to 'count' distinct random integers in [min, max)
    public static List<int> GenerateRandom(int count, int min, int max)
    {
        List<int> pool = new List<int>();
        for (int i = min; i < max; i++)
        {
            pool.Add(i);
        }

        List<int> result = new List<int>();
        while (result.Count < count && pool.Count > 0)
        {
            int index = Random.Range(0, pool.Count);
            result.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return result;
    }
}
