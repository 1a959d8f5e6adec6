using System;
using UnityEngine;

[Serializable]
public class TimerEventer
{
    [SerializeField] private float cooldown = 1f;
    [SerializeField] private float timer;

    public Action OnTimerReached;

    public TimerEventer()
    {
    }

    public TimerEventer(float cooldown, float startTime = 0f)
    {
        this.cooldown = cooldown;
        timer = startTime;
    }

    public bool DoUpdate(float deltaTime, bool shouldReset = true)
    {
        if (shouldReset && IsTimeBeyondCooldown())
        {
            timer -= cooldown;
        }
        timer += deltaTime;
        if (!IsTimeBeyondCooldown())
        {
            return false;
        }
        OnTimerReached?.Invoke();
        return true;
    }

    public bool IsTimeBeyondCooldown()
    {
        return timer >= cooldown;
    }

    public void ResetTimer()
    {
        timer = 0f;
    }

    public float GetProgress()
    {
        return Mathf.Clamp01(timer / cooldown);
    }

    public void SetProgress(float progress)
    {
        timer = progress * cooldown;
    }
}
