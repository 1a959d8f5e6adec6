using UnityEngine;

[System.Serializable]
public abstract class Buff
{
    protected SO_Buff buffAsset;
    private float timer;

    public SO_Buff Asset { get { return buffAsset; } }

    public virtual void OnBuffApplied(BuffManager buffmanager, SO_Buff buffAsset)
    {
        this.buffAsset = buffAsset;
        timer = 0f;
    }

    public virtual void OnBuffRemoved(BuffManager buffmanager)
    {
    }

    public virtual void UpdateBuff(BuffUpdateResult result)
    {
    }

    public bool UpdateTimer()
    {
        timer += Time.deltaTime;
        return timer <= buffAsset.Duration;
    }

    public void ResetDuration()
    {
        timer = 0f;
    }

    public void SetDurationComplete()
    {
        timer = buffAsset.Duration;
    }
}
