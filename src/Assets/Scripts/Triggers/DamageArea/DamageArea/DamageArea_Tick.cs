/*
 * On the host, while players are in the area, frame time is accumulated, and DamageEntitiesInArea
 * runs whenever the total reaches tickInterval. damageOnEnter decides whether joining players are
 * hit immediately.
 */
using UnityEngine;

public class DamageArea_Tick : DamageArea
{
    [SerializeField]
    private bool damageOnEnter = true;

    [SerializeField]
    private float tickInterval = 1;

    [SerializeField]
    private float timer;

    protected override void Update()
    {
        base.Update();

        if (Dravelin_Network.IsHost && playersInArea.ContainsItems())
        {
            timer += Time.deltaTime;
            if (timer >= tickInterval)
            {
                // Resetting to zero drops any overshoot: with an interval of 1, reaching 1.02
                // starts the next count at 0.
                timer = 0;
                Tick();
            }
        }
    }

    protected override void OnAddNewPlayer(Network_Player player)
    {
        if (damageOnEnter)
            base.OnAddNewPlayer(player);
    }

    protected override void OnRemovePlayer(Network_Player player)
    {
        base.OnRemovePlayer(player);
        // Once the area empties, the timer is primed at the interval, so the first host update
        // after a player enters ticks at once.
        if (!playersInArea.ContainsItems())
            timer = tickInterval;
    }

    void Tick()
    {
        DamageEntitiesInArea();
    }
}
