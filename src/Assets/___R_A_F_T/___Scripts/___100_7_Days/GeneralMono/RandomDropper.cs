/*
 * Draws loot from an SO_RandomDropper asset, taking the item count for GetRandomItems from the
 * amountOfItems range. OnValidate keeps that range at least 1 and its max not below its min.
 */
using UnityEngine;

public class RandomDropper : MonoBehaviour
{
    [SerializeField] private SO_RandomDropper randomDropperAsset = null;
    [SerializeField] private Interval_Int amountOfItems = null;

    private void OnValidate()
    {
        if (amountOfItems != null)
        {
            // Minimum forced to 1 so a draw never asks for zero items.
            if (amountOfItems.minValue < 1)
            {
                amountOfItems.minValue = 1;
            }

            if (amountOfItems.maxValue < amountOfItems.minValue)
            {
                amountOfItems.maxValue = amountOfItems.minValue;
            }
        }
    }

    private void DebugLogLoot()
    {
        foreach (Item_Base randomItem in GetRandomItems())
        {
            // Null entries are printed as Empty.
            if(randomItem == null)
            {
                Debug.Log("Empty");
            }
            else
            {
                Debug.Log(randomItem);
            }
        }
    }

    public Item_Base[] GetRandomItems()
    {
        return randomDropperAsset.GetRandomItems(amountOfItems.GetRandomValue());
    }

    public Item_Base GetRandomItem()
    {
        return randomDropperAsset.GetRandomItem();
    }
}
