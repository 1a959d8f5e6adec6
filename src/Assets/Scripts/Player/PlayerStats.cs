using System;
using UnityEngine;

public class PlayerStats : Network_Entity
{
    public Stat_Bonus_Consumable stat_hunger;
    public Stat_Bonus_Consumable stat_thirst;
    public Stat_Oxygen stat_oxygen;
    public Stat stat_BonusHealth;

    [SerializeField]
    private float starvationDamagePerSecond = 1f;
    [SerializeField]
    private float drowningDamagePerSecond = 5f;

    public Action OnDeath;

    private Network_Player playerNetwork;

    protected override void Awake()
    {
        base.Awake();
        playerNetwork = GetComponent<Network_Player>();
    }

    protected override void Update()
    {
        base.Update();

        if (!playerNetwork.IsLocalPlayer || playerNetwork.PlayerScript.IsDead)
        {
            return;
        }

        float damagePerSecond = 0f;
        if (IsStarving(stat_hunger) || IsStarving(stat_thirst))
        {
            damagePerSecond += starvationDamagePerSecond;
        }
        if (stat_oxygen.IsZero)
        {
            damagePerSecond += drowningDamagePerSecond;
        }

        if (damagePerSecond > 0f)
        {
            Damage(damagePerSecond * Time.deltaTime, transform.position, Vector3.up, EntityType.Environment);
        }
        else
        {
            stat_health.Regenerate();
        }
    }

    public override void Damage(float damage, Vector3 hitPoint, Vector3 hitNormal, EntityType damageInflictorEntityType, SO_Buff buffAsset = null)
    {
        if (playerNetwork.PlayerScript.IsDead)
        {
            return;
        }

        if (damage > 0f && stat_BonusHealth.Value > 0f)
        {
            float absorbed = Math.Min(damage, stat_BonusHealth.Value);
            stat_BonusHealth.Value -= absorbed;
            damage -= absorbed;
        }

        base.Damage(damage, hitPoint, hitNormal, damageInflictorEntityType, buffAsset);

        if (IsDead && playerNetwork.IsLocalPlayer)
        {
            playerNetwork.PlayerScript.Kill(false, true);
        }
    }

    public void Consume(Item_Base edibleItem)
    {
        ItemInstance_Consumeable consumeable = edibleItem.settings_consumeable;
        bool isRaw = consumeable.FoodType == FoodType.Cookable;

        stat_hunger.Consume(consumeable.HungerYield, consumeable.BonusHungerYield, isRaw);
        stat_thirst.Consume(consumeable.ThirstYield, consumeable.BonusThirstYield, isRaw);
    }

    private bool IsStarving(Stat_Bonus_Consumable stat)
    {
        return stat.Normal.IsZero && stat.Bonus.Value <= 0f;
    }
}
