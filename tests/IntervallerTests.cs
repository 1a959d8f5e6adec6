using UnityEngine;
using Xunit;

public class IntervallerTests
{
    [Fact]
    public void ActivityAndDownTimeAlternate()
    {
        Intervaller intervaller = new GameObject("interval").AddComponent<Intervaller>();
        int activations = 0;
        int deactivations = 0;
        intervaller.OnIntervalActivate += () => activations++;
        intervaller.OnIntervalDeactivate += () => deactivations++;

        intervaller.DoUpdate(0.2f);
        intervaller.DoUpdate(0.9f);
        Assert.Equal((1, 0), (activations, deactivations));
        intervaller.DoUpdate(1.2f);
        Assert.Equal((1, 1), (activations, deactivations));
        intervaller.DoUpdate(1.6f);
        Assert.Equal((2, 1), (activations, deactivations));
    }
}
