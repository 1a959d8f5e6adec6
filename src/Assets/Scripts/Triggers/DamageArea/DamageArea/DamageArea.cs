/*
 * Runs a host-only damage zone over the players tracked by the AreaZone_PlayerCounter base. Each
 * newly added player is hit at once, and subclasses call DamageEntitiesInArea to hit every listed
 * player. Damage goes through Network_Host with an optional debuff, plus a networked sound at the
 * player's position.
 */
using FMODUnity;
using UnityEngine;

public class DamageArea : AreaZone_PlayerCounter
{
    [SerializeField]
    private int damage = 10;

    [SerializeField]
    private SO_Buff debuff;

	[EventRef]
	[SerializeField]
	string eventRef_DamageSound = default;

	protected Network_Host network_Host;
    SoundManager soundManager;
    protected virtual void Start()
    {
		soundManager = ComponentManager<SoundManager>.Value;

		// On clients the component removes itself, so only the host ever deals this damage.
		if (!Dravelin_Network.IsHost)
        {
            Destroy(this);
            return;
        }

        network_Host = ComponentManager<Network_Host>.Value;
    }

    protected virtual void DamageEntitiesInArea()
    {
        // Null entries are removed in place, and i-- revisits the index that the next player
        // shifted into.
        for(int i = 0; i < playersInArea.Count; i++)
        {
            Network_Player player = playersInArea[i];

            if(player == null)
            {
                playersInArea.RemoveAt(i);
                i--;
            }
            else 
                DamageEntity(player);
        }
    }

    protected virtual void DamageEntity(Network_Player player)
    {
        // Players that are already dead are skipped, so they get neither damage nor sound.
        if(player != null && !player.PlayerScript.IsDead)
        {
            network_Host.DamageEntity(player.Stats, null, damage, player.transform.position, Vector3.up, EntityType.None, debuff);
            if (soundManager != null)
            {
                soundManager.PlayOneShotNetworked(eventRef_DamageSound, player.transform.position);
            }
        }
    }

    public virtual void ClearEntitiesFromArea()
    {
        playersInArea.Clear();
    }

    protected override void OnAddNewPlayer(Network_Player player)
    {
        base.OnAddNewPlayer(player);

        DamageEntity(player);
    }
}
