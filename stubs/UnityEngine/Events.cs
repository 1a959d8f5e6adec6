// Stand-in for Unity's UnityEvent: keeps its listeners and calls them in order when invoked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        [NonSerialized]
        private readonly List<Delegate> listeners = new List<Delegate>();

        // What the inspector wires: a public method of an object, by name, kept (with its target) by Instantiate.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        private protected void Add(Delegate call)
        {
            listeners.Add(call);
        }

        private protected void Remove(Delegate call)
        {
            listeners.RemoveAll(d => d.Equals(call));
        }

        private protected IEnumerable<T> Calls<T>(object[] eventArguments) where T : Delegate
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                object[] arguments = call.argument != null ? new[] { call.argument } : eventArguments;
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == call.methodName)
                    .OrderByDescending(m => m.GetParameters().Length == arguments.Length)
                    .FirstOrDefault(m => m.GetParameters().Length == 0 || m.GetParameters().Length == arguments.Length);
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target);
                    continue;
                }
                method.Invoke(call.target, method.GetParameters().Length == 0 ? null : arguments);
            }
            return listeners.ToArray().Cast<T>();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in Calls<UnityAction>(new object[0]))
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls<UnityAction<T0>>(new object[] { arg0 }))
            {
                call(arg0);
            }
        }
    }
}
