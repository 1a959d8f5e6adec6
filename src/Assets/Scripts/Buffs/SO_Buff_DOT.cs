using UnityEngine;

public class SO_Buff_DOT : SO_Buff
{
    [Tooltip("Damage per tick, negative heals")]
    [SerializeField]
    private int tickDamage = 1;
    [SerializeField]
    private float tickRate = 1f;
    [SerializeField]
    private int totalDotDamage = 10;

    public int TickDamage { get { return tickDamage; } }
    public float TickRate { get { return tickRate; } }
    public int TotalDotDamage { get { return totalDotDamage; } }

    // Lasts until every tick has been dealt, with half a tick to spare for frame timing
    public override float Duration { get { return tickRate * (totalDotDamage / tickDamage + 0.5f); } }

    public override Buff GetPlayerBuff()
    {
        switch (BuffType)
        {
            case BuffType.Poison:
                return new Buff_Poison_Player();
            case BuffType.Heal:
                return new Buff_Heal_Player();
            default:
                return new Buff_DOT();
        }
    }

    public override Buff GetEnemyBuff()
    {
        switch (BuffType)
        {
            case BuffType.Poison:
                return new Buff_Poison();
            case BuffType.Heal:
                return new Buff_Heal();
            default:
                return new Buff_DOT();
        }
    }
}
