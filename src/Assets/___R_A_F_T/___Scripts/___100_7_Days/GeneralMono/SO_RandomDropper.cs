using UnityEngine;

public class SO_RandomDropper : ScriptableObject
{
    [SerializeField]
    private Randomizer randomizer = new Randomizer();

    public Item_Base GetRandomItem()
    {
        return randomizer.GetRandomItem<Item_Base>();
    }

    public Item_Base[] GetRandomItems(int amountOfItems)
    {
        return randomizer.GetRandomItems<Item_Base>(amountOfItems);
    }
}
