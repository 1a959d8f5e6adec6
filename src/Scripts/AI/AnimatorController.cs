using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorController : MonoBehaviour
{
    public Animator animator;

    public event Action<string> OnAnimationEvent;

    private readonly List<string> triggers = new List<string>();

    public void SetAnimatorState(bool state)
    {
        animator.enabled = state;
    }

    public void SetTrigger(string name)
    {
        animator.SetTrigger(name);
        triggers.Add(name);
    }

    public string[] GetTriggers()
    {
        string[] setTriggers = triggers.ToArray();
        triggers.Clear();
        return setTriggers;
    }

    public void SetBool(string name, bool value)
    {
        animator.SetBool(name, value);
    }

    public bool GetBool(string name)
    {
        return animator.GetBool(name);
    }

    public void SetFloat(string name, float value)
    {
        animator.SetFloat(name, value);
    }

    public float GetFloat(string name)
    {
        return animator.GetFloat(name);
    }

    public int GetInt(string name)
    {
        return animator.GetInteger(name);
    }

    public void AnimationEvent(string parameter)
    {
        OnAnimationEvent?.Invoke(parameter);
    }
}
