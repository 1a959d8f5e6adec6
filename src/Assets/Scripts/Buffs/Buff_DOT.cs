using UnityEngine;
/// <summary> Damage Over Time buff </summary>
public class Buff_DOT : Buff
{
    protected SO_Buff_DOT buffAssetDot;
    private float tickTimer;
    private int elapsedTicks;
    /// <summary>
    /// Dealt is ticks times tick damage: 3 ticks of 5 gives 15. Remaining subtracts that from the
    /// asset total.
    /// </summary>
    public int TotalDamageDealt { get { return elapsedTicks * buffAssetDot.TickDamage; } }
    public int TotalDamageRemaining { get { return buffAssetDot.TotalDotDamage - TotalDamageDealt; } }

    public override void OnBuffApplied(BuffManager buffmanager, SO_Buff buffAsset)
    {
        base.OnBuffApplied(buffmanager, buffAsset);
        this.buffAssetDot = buffAsset as SO_Buff_DOT;
    }

    public override void UpdateBuff(BuffUpdateResult result)
    {
        base.UpdateBuff(result);

        // The timer resets to zero instead of subtracting TickRate, so leftover time is dropped
        // and at most one tick happens per frame.
        tickTimer += Time.deltaTime;
        if (tickTimer >= buffAssetDot.TickRate)
        {
            tickTimer = 0;
            result.damageTaken += buffAssetDot.TickDamage;
            OnTick();
        }

        // This is estimates the amount of damage that will be dealt by this buff (this will not consider GameModeValueManager)
        if (TotalDamageRemaining < 0)
        {
            result.estimatedDamage += TotalDamageRemaining;
        }
    }

    protected virtual void OnTick()
    {
        elapsedTicks++;
    }
}
