// Stand-in for Unity's Animator: keeps parameters by name and the state last played on each layer (every state lasts one second),
// or entered while the parameter values the host gave it for that state hold (the controller's transitions); nothing is animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string layerName;
        private readonly string stateName;

        internal AnimatorStateInfo(string layerName, string stateName, float normalizedTime)
        {
            this.layerName = layerName;
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        // Matches the state's name alone or as "Layer.State".
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == layerName + "." + stateName);
        }
    }

    public enum AnimatorControllerParameterType
    {
        Float,
        Int,
        Bool,
        Trigger
    }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<string> layers = new List<string> { "Base Layer" };
        private readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        private readonly Dictionary<int, (string name, float start)> states = new Dictionary<int, (string, float)>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private List<(string state, int layer, (string parameter, object value)[] conditions)> transitions = new List<(string, int, (string, object)[])>();

        public float speed = 1f;

        public AnimatorControllerParameter[] parameters => values.Select(p => new AnimatorControllerParameter
        {
            name = p.Key,
            type = p.Value is float ? AnimatorControllerParameterType.Float : p.Value is int ? AnimatorControllerParameterType.Int : AnimatorControllerParameterType.Bool
        }).ToArray();

        public void Rebind()
        {
            states.Clear();
        }
        public RuntimeAnimatorController runtimeAnimatorController;

        public bool GetBool(string name)
        {
            return values.TryGetValue(name, out object value) && value is bool b && b;
        }

        public void SetBool(string name, bool value)
        {
            values[name] = value;
            Transition();
        }

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out object value) && value is float f ? f : 0f;
        }

        public void SetFloat(string name, float value)
        {
            values[name] = value;
            Transition();
        }

        public int GetInteger(string name)
        {
            return values.TryGetValue(name, out object value) && value is int i ? i : 0;
        }

        public void SetInteger(string name, int value)
        {
            values[name] = value;
            Transition();
        }

        // A trigger stays set (GetBool is true) until ResetTrigger or until a host-tied transition that it fires consumes it.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            values[name] = true;
            Transition();
        }

        public void ResetTrigger(string name)
        {
            values[name] = false;
            Transition();
        }

        // Any layer name asked for exists; the first one asked for after the base layer gets index 1, and so on.
        public int GetLayerIndex(string layerName)
        {
            if (!layers.Contains(layerName))
            {
                layers.Add(layerName);
            }
            return layers.IndexOf(layerName);
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            layerWeights[layerIndex] = weight;
        }

        public float GetLayerWeight(int layerIndex)
        {
            return layerWeights.TryGetValue(layerIndex, out float weight) ? weight : layerIndex == 0 ? 1f : 0f;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            states[layer < 0 ? 0 : layer] = (stateName, Time.time - normalizedTime / System.Math.Max(speed, 1e-6f));
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1)
        {
            Play(stateName, layer);
        }

        /// <summary>Host: the state is played on its layer when all the parameters come to hold these values, and left when one no longer does.</summary>
        public void AddTransition(string stateName, int layer, params (string parameter, object value)[] conditions)
        {
            transitions.Add((stateName, layer, conditions));
        }

        private void Transition()
        {
            foreach ((string state, int layer, (string parameter, object value)[] conditions) in transitions)
            {
                bool holds = conditions.All(c => values.TryGetValue(c.parameter, out object value) && Equals(value, c.value));
                bool current = states.TryGetValue(layer, out (string name, float start) playing) && playing.name == state;
                bool byTrigger = conditions.Any(c => triggers.Contains(c.parameter));
                if (holds && (!current || byTrigger))
                {
                    Play(state, layer);
                    foreach ((string parameter, object value) condition in conditions.Where(c => triggers.Contains(c.parameter)))
                    {
                        values[condition.parameter] = false;
                    }
                }
                else if (!holds && current && !byTrigger)
                {
                    states.Remove(layer);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string layerName = layerIndex >= 0 && layerIndex < layers.Count ? layers[layerIndex] : "";
            if (!states.TryGetValue(layerIndex, out (string name, float start) state))
            {
                return new AnimatorStateInfo(layerName, null, 0f);
            }
            return new AnimatorStateInfo(layerName, state.name, (Time.time - state.start) * speed);
        }
    }
}
