using System;
using UnityEngine;

public class AnimationParameterController : MonoBehaviour
{
    [Serializable]
    public class AnimationParamData
    {
        public enum ID
        {
            MOVEMENT
        }

        public ID id;
        public string parameterName;
    }

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private AnimationParamData[] parameters;

    public void ApplyParameter(AnimationParamData.ID id, float value)
    {
        foreach (AnimationParamData parameter in parameters)
        {
            if (parameter.id == id)
            {
                animator.SetFloat(parameter.parameterName, value);
            }
        }
    }
}
