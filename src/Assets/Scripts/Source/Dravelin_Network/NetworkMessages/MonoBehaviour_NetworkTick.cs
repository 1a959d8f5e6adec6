/*
 * Marks the component dirty at a fixed rate of ticksPerSecond, pausing the timer while a previous
 * update is still unsent.
 */
using System;
using UnityEngine;

public class MonoBehaviour_NetworkTick : MonoBehaviour_Network
{
    [Range(0, 50)] public int ticksPerSecond = 10;
    private float tickTimer;

    public virtual void UpdateNetworkTick()
    {
        if (ticksPerSecond <= 0)
            return;

        if (IsDirty)
            return;

        tickTimer += Time.deltaTime;
        if (tickTimer >= 1.0f / (float)ticksPerSecond)
        {
            // Subtracting, not resetting, carries overshoot into the next interval.
            tickTimer -= 1.0f / (float)ticksPerSecond;
            Tick();
        }
    }

    public virtual void Tick()
    {
        SetDirty();
    }
}
