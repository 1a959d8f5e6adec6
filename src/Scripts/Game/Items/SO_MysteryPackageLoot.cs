using System.Collections.Generic;
using UnityEngine;

public class SO_MysteryPackageLoot : ScriptableObject
{
    [SerializeField]
    private Randomizer lootRandomizer = new Randomizer();

    public Item_Base GetRandomItemFromPossibles()
    {
        List<Item_Base> possibles = new List<Item_Base>();
        foreach (Item_Base item in lootRandomizer.GetAllItems<Item_Base>())
        {
            if (!item.settings_recipe.Learned)
            {
                possibles.Add(item);
            }
        }
        return possibles.Count == 0 ? null : possibles[Random.Range(0, possibles.Count)];
    }
}
