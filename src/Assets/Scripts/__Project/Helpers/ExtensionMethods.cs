using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

public static class ExtensionMethods
{
    private static readonly char[] InvalidWindowsCharacters = { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

    #region Delegates

    public static void CallSafe(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void CallSafe<T>(this Action<T> action, T value)
    {
        if (action != null)
        {
            action(value);
        }
    }

    #endregion

    #region Collections & strings

    public static bool ContainsItems<T>(this ICollection<T> collection)
    {
        return collection != null && collection.Count > 0;
    }

    public static void AddUniqueOnly<T>(this List<T> list, T item)
    {
        if (item != null && !list.Contains(item))
        {
            list.Add(item);
        }
    }

    public static void AddRangeUniqueOnly<T>(this List<T> list, IEnumerable<T> items)
    {
        foreach (T item in items)
        {
            list.AddUniqueOnly(item);
        }
    }

    public static bool IsValid(this string text)
    {
        return !string.IsNullOrEmpty(text);
    }

    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static bool ContainsInvalidWindowsCharacter(this string text)
    {
        foreach (char c in text)
        {
            if (c < 32 || Array.IndexOf(InvalidWindowsCharacters, c) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    public static string ToShortString(this KeyCode key)
    {
        if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
        {
            return ((int)(key - KeyCode.Alpha0)).ToString();
        }
        if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
        {
            return "Mouse" + (key - KeyCode.Mouse0 + 1);
        }
        return key.ToString().Replace("Keypad", "Num").Replace("Control", "Ctrl").Replace("Left", "L").Replace("Right", "R");
    }

    #endregion

    #region Vectors

    public static Vector3 RoundToDividable(Vector3 vector, float dividable)
    {
        return new Vector3((float)Math.Round(vector.x / dividable) * dividable, (float)Math.Round(vector.y / dividable) * dividable, (float)Math.Round(vector.z / dividable) * dividable);
    }

    public static Vector3 XZOnly(this Vector3 vector)
    {
        return new Vector3(vector.x, 0f, vector.z);
    }

    public static float DistanceXZ(this Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a.XZOnly(), b.XZOnly());
    }

    public static Vector3 GetClosestPointOnNavMesh(this Vector3 point, float maxDistance = 5f)
    {
        return Helper.GetClosestPointOnNavMesh(point, maxDistance);
    }

    #endregion

    #region GameObjects & transforms

    public static void SetActiveSafe(this GameObject gameObject, bool value)
    {
        if (gameObject != null && gameObject.activeSelf != value)
        {
            gameObject.SetActive(value);
        }
    }

    public static void SetLayerSafe(this GameObject gameObject, int layer)
    {
        if (gameObject != null)
        {
            gameObject.layer = layer;
        }
    }

    public static void SetEnabledSafe(this Light light, bool state)
    {
        if (light != null && light.enabled != state)
        {
            light.enabled = state;
        }
    }

    public static bool SetParentSafe(this Transform transform, Transform parent)
    {
        if (transform == null || transform.parent == parent)
        {
            return false;
        }
        transform.SetParent(parent);
        return true;
    }

    public static bool ParentedToRaft(this Transform transform)
    {
        Transform lockedPivot = GameManager.Singleton != null ? GameManager.Singleton.lockedPivot : null;
        return lockedPivot != null && transform != lockedPivot && transform.IsChildOf(lockedPivot);
    }

    public static Vector3 GetLocalPositionComparedToRoot(this Transform root, Transform child)
    {
        return root.InverseTransformPoint(child.position);
    }

    public static Transform FindChildRecursively(this Transform transform, string name)
    {
        foreach (Transform child in transform)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = child.FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void FindChildrenByTag(this Transform transform, ref List<Transform> children, string tag)
    {
        foreach (Transform child in transform)
        {
            if (child.CompareTag(tag))
            {
                children.Add(child);
            }
            child.FindChildrenByTag(ref children, tag);
        }
    }

    public static void GetComponentsInChildrenRecursively<T>(this Transform transform, ref List<T> components) where T : Component
    {
        if (components == null)
        {
            components = new List<T>();
        }
        components.AddRange(transform.GetComponents<T>());
        foreach (Transform child in transform)
        {
            child.GetComponentsInChildrenRecursively(ref components);
        }
    }

    #endregion

    #region Animators

    public static void SaveAnimatorParameters(this Animator animator, ref AnimatorStorage storage)
    {
        storage.floats = new Dictionary<string, float>();
        storage.integers = new Dictionary<string, int>();
        storage.bools = new Dictionary<string, bool>();
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            switch (parameter.type)
            {
                case AnimatorControllerParameterType.Float:
                    storage.floats[parameter.name] = animator.GetFloat(parameter.name);
                    break;
                case AnimatorControllerParameterType.Int:
                    storage.integers[parameter.name] = animator.GetInteger(parameter.name);
                    break;
                case AnimatorControllerParameterType.Bool:
                    storage.bools[parameter.name] = animator.GetBool(parameter.name);
                    break;
            }
        }
    }

    public static void LoadAnimatorParameters(this Animator animator, AnimatorStorage storage)
    {
        if (storage.floats == null)
        {
            return;
        }
        foreach (KeyValuePair<string, float> parameter in storage.floats)
        {
            animator.SetFloat(parameter.Key, parameter.Value);
        }
        foreach (KeyValuePair<string, int> parameter in storage.integers)
        {
            animator.SetInteger(parameter.Key, parameter.Value);
        }
        foreach (KeyValuePair<string, bool> parameter in storage.bools)
        {
            animator.SetBool(parameter.Key, parameter.Value);
        }
    }

    #endregion

    #region Effects & sound

    public static void PlaySafe(this ParticleSystem particleSystem)
    {
        if (particleSystem != null && !particleSystem.isPlaying)
        {
            particleSystem.Play();
        }
    }

    public static void StopSafe(this ParticleSystem particleSystem)
    {
        if (particleSystem != null && particleSystem.isPlaying)
        {
            particleSystem.Stop();
        }
    }

    public static void PlaySafe(this StudioEventEmitter emitter)
    {
        if (emitter != null && !emitter.IsPlaying())
        {
            emitter.Play();
        }
    }

    public static void StopSafe(this StudioEventEmitter emitter)
    {
        if (emitter != null && emitter.IsPlaying())
        {
            emitter.Stop();
        }
    }

    public static void TriggerQue(this StudioEventEmitter emitter)
    {
        if (emitter != null && emitter.instance.isValid())
        {
            emitter.instance.triggerCue();
        }
    }

    public static void stopReleaseClear(ref this EventInstance instance, STOP_MODE stopMode)
    {
        if (instance.isValid())
        {
            instance.stop(stopMode);
            instance.release();
        }
        instance.clearHandle();
    }

    #endregion

    #region Navigation

    public static void TurnOnSafe(this NavMeshAgent agent)
    {
        if (agent != null && !agent.enabled)
        {
            agent.enabled = true;
        }
    }

    public static void TurnOffSafe(this NavMeshAgent agent)
    {
        if (agent != null && agent.enabled)
        {
            if (agent.isOnNavMesh)
            {
                agent.isStopped = true;
                agent.ResetPath();
            }
            agent.enabled = false;
        }
    }

    public static void ResumeSafe(this NavMeshAgent agent)
    {
        if (agent != null && agent.enabled && agent.isOnNavMesh)
        {
            agent.isStopped = false;
        }
    }

    public static void StopSafe(this NavMeshAgent agent)
    {
        if (agent != null && agent.enabled && agent.isOnNavMesh)
        {
            agent.isStopped = true;
        }
    }

    #endregion
}
