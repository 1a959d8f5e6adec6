using System;
using UnityEngine;

public class AnimatorMessageForwarder : MonoBehaviour
{
    public Action<string> OnAnimatorMessage;

    public void AnimatorMessage(string message)
    {
        if (OnAnimatorMessage != null)
        {
            OnAnimatorMessage(message);
        }
    }
}
