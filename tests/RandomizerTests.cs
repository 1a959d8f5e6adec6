using UnityEngine;
using Xunit;

public class RandomizerTests
{
    private static Randomizer Make(params (Object obj, float weight)[] entries)
    {
        Randomizer randomizer = new Randomizer { items = new RandomItem[entries.Length] };
        for (int i = 0; i < entries.Length; i++)
        {
            randomizer.items[i] = new RandomItem { obj = entries[i].obj, weight = entries[i].weight };
        }
        return randomizer;
    }

    [Fact]
    public void WeightedPickFollowsTheRollingWeights()
    {
        GameObject light = new GameObject("light");
        GameObject heavy = new GameObject("heavy");
        Randomizer randomizer = Make((light, 1f), (heavy, 3f));

        Assert.Equal(4f, randomizer.TotalWeight);
        Assert.Same(heavy, randomizer.GetRandomItem<GameObject>(3.9f));
        Assert.Equal(1u, randomizer.lastRandomizedIndex);
        Assert.Same(light, randomizer.GetRandomItem<GameObject>(0.5f));
        Assert.Equal(0u, randomizer.lastRandomizedIndex);
        Assert.Null(randomizer.GetRandomItem<GameObject>(4f));
    }

    [Fact]
    public void CategoriesAreFollowedIntoTheirOwnRandomizer()
    {
        GameObject inner = new GameObject("inner");
        SO_RandomizerCategory category = ScriptableObject.CreateInstance<SO_RandomizerCategory>();
        category.randomizer = Make((inner, 1f));
        GameObject outer = new GameObject("outer");
        Randomizer randomizer = Make((category, 1f), (outer, 1f));

        Assert.Same(inner, randomizer.GetRandomItem<GameObject>(0.5f));
        Assert.Equal(new[] { inner, outer }, randomizer.GetAllItems<GameObject>());
        Assert.Equal(1, randomizer.GetIndexFromItem(outer));
        Assert.Equal(-1, randomizer.GetIndexFromItem<GameObject>(null));
        Assert.Null(randomizer.GetItemByIndex<GameObject>(5));
    }
}
