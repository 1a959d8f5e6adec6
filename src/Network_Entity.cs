/*
 * Base for networked objects with health and optional buffs. Damage subtracts from health, raises
 * OnDamageTakenEvent, clears buffs when ShouldClearBuffs returns true and then adds the hit's
 * buff. Update ticks the buff manager every frame.
 */
using Steamworks;
using UnityEngine;

public class Network_Entity : MonoBehaviour_ID_Network
{
    public bool IsInvurnerable;
    public EntityType entityType;
    public Stat_Health stat_health;

    public BuffManager buffManager;

    private Dravelin_Network network;

    public bool IsDead
    {
        get
        {
            return stat_health.Value <= 0;
        }
    }

    public Dravelin_Network Network
    {
        get
        {
            if (network == null)
            {
                network = ComponentManager<Dravelin_Network>.Value;
            }

            return network;
        }
    }

    protected virtual void Awake() { }

    protected virtual void Start() { }

    protected virtual void Update()
    {
        if (buffManager != null)
        {
            buffManager.UpdateBuffs();
        }
    }

    public void Button_Damage()
    {
        Damage(10, transform.position, Vector3.up, EntityType.Player);
    }

    public void Button_Kill()
    {
        Damage(99999, transform.position, Vector3.up, EntityType.Player);
    }

    public delegate void OnDamageTaken(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageInflictorEntityType);
    public event OnDamageTaken OnDamageTakenEvent;

    public virtual void Damage(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageInflictorEntityType, SO_Buff buffAsset = null)
    {
        // Invulnerability zeroes the damage unless it is exactly 999999. The event still fires,
        // with 0.
        if (damage != 999999 && IsInvurnerable)
        {
            damage = 0;
        }

        stat_health.Value -= damage;

        OnDamageTakenEvent?.Invoke(damage, hitPoint, hitNormal, damageInflictorEntityType);

        // Clearing comes before adding, so a killing hit clears old buffs but still applies its
        // own. Example: health 5 and damage 10 leave -5, IsDead becomes true, buffs are cleared,
        // then buffAsset is added.
        if (buffManager != null)
        {
            if (ShouldClearBuffs())
            {
                buffManager.ClearBuffs();
            }

            if (buffAsset != null)
            {
                buffManager.AddBuff(buffAsset);
            }
        }
    }

    protected virtual bool ShouldClearBuffs()
    {
        if (IsDead)
        {
            return true;
        }
        return false;
    }
}
