/*
 * Makes a ticking damage area hit each player's entity at most once. Entities that were hit are
 * remembered until ClearAffectedEnemiesFromArea empties the list.
 */
using System.Collections.Generic;

public class DamageArea_DamageOnce : DamageArea_Tick
{
    protected List<Network_Entity> affectedEntitiesInArea = new List<Network_Entity>();

    protected override void DamageEntity(Network_Player player)
    {
        // The check is keyed on player.Stats, so later ticks or re-entries skip an entity already
        // hit.
        if (!affectedEntitiesInArea.Contains(player.Stats))
        {
            base.DamageEntity(player);
            affectedEntitiesInArea.Add(player.Stats);
        }
    }

    public void ClearAffectedEnemiesFromArea()
    {
        affectedEntitiesInArea.Clear();
    }
}
