/*
 * Deals damage over time. Each update adds frame time, and once the timer reaches the asset's
 * TickRate it resets to zero, adds TickDamage to the shared result and runs the TickDamage hook
 * for subclasses.
 */
using UnityEngine;
[System.Serializable]
public class Buff_Poison : Buff
{
    private SO_Buff_DOT buffAssetDot;
    private float tickTimer;
    public override void OnBuffApplied(BuffManager buffmanager, SO_Buff buffAsset)
    {
        base.OnBuffApplied(buffmanager, buffAsset);
        this.buffAssetDot = buffAsset as SO_Buff_DOT;
    }
    public override void UpdateBuff(BuffUpdateResult result)
    {
        base.UpdateBuff(result);
        // If the asset is not an SO_Buff_DOT, the as cast leaves this null and no damage is ever
        // dealt.
        if (buffAssetDot == null)
        {
            return;
        }
        tickTimer += Time.deltaTime;
        if (tickTimer >= buffAssetDot.TickRate)
        {
            tickTimer = 0;
            result.damageTaken += buffAssetDot.TickDamage;
            TickDamage();
        }
    }
    protected virtual void TickDamage() { }
}
