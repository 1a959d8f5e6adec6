/*
 * Implements a trigger-driven damage zone. A tagged collider that enters the trigger is routed
 * through DamageEntity to HandleDamagePlayer, and so is an overlap found when SetDamageBoxActive
 * is asked to check at once. Only the local client's player is damaged, through the host network's
 * DamageEntity, and then OnDamage fires for subscribers such as knockback components. The
 * canDamage flag gates every hit. With disableDamageOnDamageDealt set, a hit clears the flag, and
 * a positive resetCanDamageTime restores it through a delayed invoke of ResetCanDamage.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageBox : MonoBehaviour
{
    public System.Action<Network_Player> OnDamage;

    [SerializeField]
    private Collider[] colliders;

    [SerializeField]
    private string entityTag = "Player";

    [SerializeField]
    private int damage;

    [SerializeField]
    private EntityType entityType = EntityType.Enemy;

    [SerializeField]
    private float resetCanDamageTime;

    [SerializeField]
    private bool disableDamageOnDamageDealt = true;

    [SerializeField]
    private bool dealDamageInPeacefull = true;

    /// <summary>
    /// Checked by DamageEntity before any tag test, so clearing it blocks both trigger entries and
    /// immediate overlap checks.
    /// </summary>
    bool canDamage = true;
    protected Dravelin_Network network;

    public bool CanDamage
    {
        get { return canDamage;  }
        set { canDamage = value; }
    }

    void Start()
    {
        network = ComponentManager<Dravelin_Network>.Value;

    }

    void OnTriggerEnter(Collider other)
    {
        DamageEntity(other);
    }

    public void SetDamageAmount(int damage)
    {
        this.damage = damage;
    }

    public void SetDamageBoxActive(bool value, bool checkCollisionImmediatly = false)
    {
        CanDamage = value;
        // The colliders follow the flag, so a disabled box also stops producing trigger callbacks.
        foreach (Collider col in colliders)
        {
            col.enabled = value;

            if (checkCollisionImmediatly && CanDamage)
            {
                // This local array shadows the colliders field; it holds the players overlapping
                // this collider, which is cast to BoxCollider for the query.
                Collider[] colliders = Helper.GetCollisions(col as BoxCollider, LayerMasks.MASK_Players, 1);

                foreach (Collider collider in colliders)
                {
                    bool didDamage = DamageEntity(collider);

                    // Stops at the first player HandleDamagePlayer accepts; because it returns
                    // true for any non-null player, a remote player also ends the loop.
                    if (didDamage)
                        break;
                }
            }
        }
    }

    bool DamageEntity(Collider col)
    {
        if (CanDamage && col.CompareTag(entityTag))
        {
            Network_Player player = col.GetComponent<Network_Player>();
            if (player != null)
            {
                return HandleDamagePlayer(player);
            }
        }

        return false;
    }

    protected virtual bool HandleDamagePlayer(Network_Player player)
    {
        if (player != null)
        {
            // A touch within 5 seconds of respawn is ignored: a respawn at 100 s and a touch at
            // 104 s give no damage, yet the method still returns true.
            if (player.IsLocalPlayer && Time.time - player.PlayerScript.respawnTimeStamp > 5f)
            {
                // The flag is cleared before damage is dealt, so further triggers from this box
                // are rejected until ResetCanDamage runs.
                if (disableDamageOnDamageDealt)
                {
                    CanDamage = false;
                    if (resetCanDamageTime > 0)
                    {
                        // Cancelling first makes repeated hits restart the delay instead of
                        // queueing several resets.
                        CancelInvoke(nameof(ResetCanDamage));
                        Invoke(nameof(ResetCanDamage), resetCanDamageTime);
                    }
                }

                bool canDamage = true;
                // This local shadows the field; peaceful mode can skip the damage, but OnDamage
                // below still fires.
                if (!dealDamageInPeacefull && GameModeValueManager.GetCurrentGameModeValue().gameMode == GameMode.Peaceful)
                    canDamage = false;

                if (canDamage)
                {
                    network.hostNetwork.DamageEntity(player.Stats, null, damage, Vector3.zero, Vector3.zero, entityType);

                    if (player.Stats.IsDead)
                    {
                        // Looked up only when the hit killed the player, to report which animal
                        // behaviour type did it.
                        AI_NetworkBehaviour animal = GetComponentInParent<AI_NetworkBehaviour>();
                        if (animal != null)
                        {
                            AnalyticsHelper.CustomEventString(AnalyticsEvent.ANIMAL_KILLPLAYER, new Dictionary<string, object>() { { "AnimalType", animal.behaviourType } });
                        }
                    }
                }

                OnDamage?.Invoke(player);
            }

            return true;
        }

        return false;
    }

    private void ResetCanDamage()
    {
        CanDamage = true;
    }
}
