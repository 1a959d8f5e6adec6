// Stand-in for the Unity player loop: the host registers scenes and runs frames; Awake, OnEnable, Start,
// FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnDisable and OnDestroy are called as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Invocation
        {
            public MonoBehaviour target;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        private static readonly List<Component> pendingWake = new List<Component>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static int deferDepth;
        private static string pendingScene;
        private static double fixedTimeAccumulator;

        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static bool InFixedUpdate;
        internal static event Action FixedStepDone;

        /// <summary>Seconds of game time that one frame lasts (before Time.timeScale).</summary>
        public static float FrameTime = 0.02f;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested { get; internal set; }

        #region Host
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>A prefab: an object kept out of the scene, alive only in its clones.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name);
            prefab.isAsset = true;
            Prefabs[name] = prefab;
            return prefab;
        }

        public static void RunFrame()
        {
            if (pendingScene != null)
            {
                LoadPendingScene();
            }
            Time.Advance(FrameTime);

            foreach (MonoBehaviour behaviour in Live())
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    MethodInfo start = FindMethod(behaviour.GetType(), "Start", null);
                    if (start != null && Call(behaviour, start, null) is System.Collections.IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }

            fixedTimeAccumulator += Time.deltaTime;
            while (Time.timeScale > 0f && fixedTimeAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeAccumulator -= Time.fixedDeltaTime;
                InFixedUpdate = true;
                Time.fixedTime += Time.fixedDeltaTime;
                RunEach(b => b.fixedUpdate);
                FixedStepDone?.Invoke();
                InFixedUpdate = false;
            }

            RunEach(b => b.update);
            RunInvocations();
            foreach (MonoBehaviour behaviour in Live())
            {
                foreach (Coroutine coroutine in behaviour.coroutines.ToArray())
                {
                    coroutine.Step();
                }
            }
            RunEach(b => b.lateUpdate);
            RunDestroyQueue();
        }
        #endregion

        #region Lifecycle
        internal static void BeginDefer()
        {
            deferDepth++;
        }

        internal static void EndDefer()
        {
            if (--deferDepth > 0)
            {
                return;
            }
            while (pendingWake.Count > 0)
            {
                List<Component> batch = pendingWake.ToList();
                pendingWake.Clear();
                foreach (Component component in batch)
                {
                    if (!component.destroyed && component.gameObject.IsAlive && component.gameObject.activeInHierarchy)
                    {
                        Wake(component);
                    }
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (deferDepth > 0)
            {
                pendingWake.Add(component);
                return;
            }
            if (!(component is MonoBehaviour behaviour) || behaviour.destroyed)
            {
                return;
            }
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviour.update = Delegate(behaviour, "Update");
                behaviour.fixedUpdate = Delegate(behaviour, "FixedUpdate");
                behaviour.lateUpdate = Delegate(behaviour, "LateUpdate");
                behaviours.Add(behaviour);
                CallByName(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                CallByName(behaviour, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(MonoBehaviour behaviour, bool enabled)
        {
            if (!behaviour.awoken)
            {
                return;
            }
            CallByName(behaviour, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (!go.IsAlive)
            {
                return;
            }
            foreach (Component component in go.components.ToList())
            {
                if (active)
                {
                    Wake(component);
                }
                else if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (behaviour.enabled)
                    {
                        CallByName(behaviour, "OnDisable");
                    }
                    behaviour.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    OnActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void Retire(Component component, bool wasActive)
        {
            if (component is MonoBehaviour behaviour && behaviour.awoken && !behaviour.destroyed)
            {
                if (wasActive && behaviour.enabled)
                {
                    CallByName(behaviour, "OnDisable");
                }
                CallByName(behaviour, "OnDestroy");
                behaviour.StopAllCoroutines();
            }
            component.destroyed = true;
            component.gameObject.RemoveComponent(component);
        }

        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                CallByName(behaviour, message);
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, Time.time + delay));
        }

        private static void RunDestroyQueue()
        {
            foreach ((Object obj, float time) entry in destroyQueue.ToList())
            {
                if (entry.time <= Time.time)
                {
                    destroyQueue.Remove(entry);
                    if (!entry.obj.destroyed)
                    {
                        entry.obj.DestroyNow();
                    }
                }
            }
            behaviours.RemoveAll(b => b.destroyed);
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return behaviours.ToArray().Where(b => !b.destroyed && b.gameObject.IsAlive);
        }

        private static void RunEach(Func<MonoBehaviour, Action> step)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                Action action = step(behaviour);
                if (action != null && behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
        #endregion

        #region Scenes
        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in SceneObjects.ToList())
            {
                if (go.IsAlive && go.transform.parent == null && !go.dontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
            destroyQueue.RemoveAll(entry => entry.obj.destroyed);
            invocations.RemoveAll(i => i.target.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Time.levelLoadTime = Time.time;
            SceneManagement.SceneManager.activeScene = new SceneManagement.Scene(name);
            BeginDefer();
            try
            {
                scenes[name]();
            }
            finally
            {
                EndDefer();
            }
            SceneManagement.SceneManager.RaiseSceneLoaded();
        }
        #endregion

        #region Invoke
        internal static void AddInvoke(MonoBehaviour target, string methodName, float delay, float repeatRate)
        {
            invocations.Add(new Invocation { target = target, methodName = methodName, time = Time.time + delay, repeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string methodName)
        {
            invocations.RemoveAll(i => i.target == target && (methodName == null || i.methodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour target, string methodName)
        {
            return invocations.Any(i => i.target == target && (methodName == null || i.methodName == methodName));
        }

        private static void RunInvocations()
        {
            foreach (Invocation invocation in invocations.ToList())
            {
                if (invocation.target.destroyed)
                {
                    invocations.Remove(invocation);
                    continue;
                }
                if (invocation.time > Time.time || !invocations.Contains(invocation) || !invocation.target.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (invocation.repeatRate > 0f)
                {
                    invocation.time += invocation.repeatRate;
                }
                else
                {
                    invocations.Remove(invocation);
                }
                CallByName(invocation.target, invocation.methodName);
            }
        }
        #endregion

        #region Reflection
        internal static MethodInfo FindMethod(Type type, string name, object argument)
        {
            (Type, string) key = (type, name + (argument == null ? "" : "/1"));
            if (methods.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int count = method.GetParameters().Length;
                    if (method.Name == name && (count == 0 && argument == null || count == 1))
                    {
                        found = method;
                        if (count == (argument == null ? 0 : 1))
                        {
                            break;
                        }
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour target, MethodInfo method, object[] arguments)
        {
            try
            {
                if (arguments == null && method.GetParameters().Length == 1)
                {
                    arguments = new object[] { null };
                }
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        private static void CallByName(MonoBehaviour target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name, null);
            if (method != null && method.GetParameters().Length == 0)
            {
                Call(target, method, null);
            }
        }

        private static Action Delegate(MonoBehaviour target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name, null);
            if (method == null || method.GetParameters().Length != 0)
            {
                return null;
            }
            if (method.ReturnType != typeof(void))
            {
                return () => Call(target, method, null);
            }
            return (Action)System.Delegate.CreateDelegate(typeof(Action), target, method);
        }
        #endregion
    }
}
