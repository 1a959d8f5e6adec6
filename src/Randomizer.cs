/*
 * Picks entries from a weighted list, where an entry may be a RandomizerCategory asset whose own
 * Randomizer is drawn from in turn. A draw takes a value between 0 and TotalWeight and walks the
 * cumulative weights until the value falls below them. Draws use Unity's global random unless a
 * System.Random is passed. That generator is kept in activeGenerator for the call so nested
 * categories use the same sequence. Other members flatten, index and count the entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Randomizer
{
    [SerializeField]
    private UnityEngine.Object componentType;

    public RandomItem[] items;

    /// <summary>
    /// Index of the last entry returned directly. Draws that go through a category do not update
    /// it.
    /// </summary>
    public uint lastRandomizedIndex;

    [SerializeField]
    private float totalWeight = 0;

    [NonSerialized]
    private System.Random activeGenerator;

    /// <summary>
    /// Recomputed from the entries on every read. The serialized totalWeight field is filled only
    /// by InspectorGUI.
    /// </summary>
    public float TotalWeight
    {
        get
        {
            float weight = 0f;

            if (items != null && items.Length > 0)
            {
                foreach (RandomItem item in items)
                {
                    weight += item.weight;
                }
            }

            return weight;
        }
    }

    public bool HasItems
    {
        get
        {
            return (items != null) && (items.Length > 0);
        }
    }

    /// <summary>
    /// Writes each entry's share as percent text, e.g. weights 1 and 3 give 25% and 75%. It also
    /// swaps GameObject entries for their component of the type named by componentType.
    /// </summary>
    private void InspectorGUI()
    {
        totalWeight = TotalWeight;

        if (totalWeight != 0)
        {
            foreach (RandomItem item in items)
            {
                item.spawnChance = ((item.weight / totalWeight) * 100f) + "%";

                if (componentType != null && item.obj != null)
                {
                    Type type = Type.GetType(componentType.name);
                    if (item.obj is GameObject)
                    {
                        GameObject tempGo = (GameObject)item.obj;
                        if (tempGo != null)
                        {
                            item.obj = tempGo.GetComponent(type);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Collects every entry of type T, expanding categories recursively and skipping null entries.
    /// </summary>
    public T[] GetAllItems<T>()
    {
        List<T> outputObjects = new List<T>();

        for (int i = 0; i < items.Length; i++)
        {
            RandomItem currentRandomItem = items[i];
            if (currentRandomItem != null && currentRandomItem.obj != null)
            {
                if (currentRandomItem.obj is SO_RandomizerCategory)
                {
                    SO_RandomizerCategory cat = currentRandomItem.obj as SO_RandomizerCategory;
                    if (cat != null)
                    {
                        outputObjects.AddRange(cat.randomizer.GetAllItems<T>());
                    }
                }
                else if (currentRandomItem.obj is T)
                {
                    outputObjects.Add((T)(object)currentRandomItem.obj);
                }
            }
        }

        return outputObjects.ToArray();
    }

    /// <summary>
    /// Each slot is an independent draw, so duplicates and default values can occur.
    /// </summary>
    public T[] GetRandomItems<T>(int amountOfItems)
    {
        T[] randomItems = new T[amountOfItems];
        for (int i = 0; i < randomItems.Length; i++)
        {
            randomItems[i] = GetRandomItem<T>();
        }
        return randomItems;
    }

    public T GetRandomItem<T>()
    {
        float totalWeight = TotalWeight;
        float randomValue = UnityEngine.Random.Range(0f, totalWeight);

        return GetRandomItem<T>(randomValue);
    }
    public T GetRandomItem<T>(System.Random randomGenerator)
    {
        float totalWeight = TotalWeight;
        float randomValue = (float)(randomGenerator.NextDouble() * totalWeight); // [0 .. totalWeight)

        // Held only for this draw so nested categories keep drawing from the same seeded
        // generator, then cleared.
        activeGenerator = randomGenerator;
        T randomItem = GetRandomItem<T>(randomValue);
        activeGenerator = null;
        return randomItem;
    }
    public T GetRandomItem<T>(float randomValue)
    {
        float rollingWeight = 0f;
        // Example: weights 1, 3 and 2 with a value of 2.5 give rolling sums of 1 and then 4, so
        // the second entry is picked.
        for (uint i = 0; i < items.Length; i++)
        {
            RandomItem currentRandomItem = items[i];

            rollingWeight += currentRandomItem.weight;

            if (randomValue < rollingWeight)
            {
                // An empty entry yields default rather than falling through to later entries.
                if (currentRandomItem.obj == null)
                {
                    return default;
                }

                if (currentRandomItem.obj is SO_RandomizerCategory)
                {
                    SO_RandomizerCategory cat = currentRandomItem.obj as SO_RandomizerCategory;
                    if (cat == null)
                    {
                        Debug.Log("Category was null");
                    }
                    else
                    {
                        return activeGenerator != null ? cat.randomizer.GetRandomItem<T>(activeGenerator) : cat.randomizer.GetRandomItem<T>();
                    }
                }
                // If the entry holds neither a category nor a T, the loop goes on and returns the
                // next T. The rolling sum stays above the value, so any later T matches.
                if (currentRandomItem.obj is T)
                {
                    lastRandomizedIndex = i;
                    return (T)(object)currentRandomItem.obj;
                }
            }
        }

        return default;
    }

    /// <summary>
    /// Returns the raw entry cast to T without expanding categories. An out-of-range index gives
    /// default.
    /// </summary>
    public T GetItemByIndex<T>(uint index)
    {
        if (index < 0 || index >= items.Length)
        {
            return default;
        }

        return (T)(object)items[index].obj;
    }

    /// <summary>
    /// Returns the first index whose entry is a T equal to item, or -1. Categories are not
    /// searched.
    /// </summary>
    public int GetIndexFromItem<T>(T item)
    {
        if (item == null)
        {
            return -1;
        }

        for (int i = 0; i < items.Length; i++)
        {
            RandomItem currItem = items[i];
            if (currItem == null)
            {
                continue;
            }
            if (currItem.obj is T && item.Equals((T)(object)currItem.obj))
            {
                return i;
            }
        }
        return -1;
    }

    public int GetItemCount()
    {
        if (items == null)
        {
            return 0;
        }

        return items.Length;
    }
}
