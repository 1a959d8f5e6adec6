// Stand-in for Unity's Object: Unity's null for destroyed objects, Instantiate, Destroy and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceID = 1;

        private readonly int instanceID = nextInstanceID++;
        private string objectName = "";

        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID()
        {
            return instanceID;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other) || (other == null && destroyed);
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !(obj is null) && !obj.destroyed;
        }

        #region Destroy
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (!go.IsAlive || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component component in go.components)
                {
                    if (type.IsInstanceOfType(component))
                    {
                        found.Add(component);
                    }
                }
            }
            return found.ToArray();
        }
        #endregion

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Clone(original, parent, instantiateInWorldSpace, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        private static Object Clone(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Dictionary<object, object> assetMap = new Dictionary<object, object>();
                Object copy = (Object)CopyObject(original, assetMap);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Engine.BeginDefer();
            try
            {
                Dictionary<object, object> map = new Dictionary<object, object>();
                GameObject rootCopy = CloneHierarchy(sourceGo, map);
                foreach (KeyValuePair<object, object> pair in map.ToList())
                {
                    if (pair.Key is Component sourceComponent && !(pair.Key is Transform))
                    {
                        CopySerializedFields(sourceComponent, pair.Value, map, 0);
                    }
                }
                rootCopy.name = sourceGo.name + "(Clone)";
                Transform t = rootCopy.transform;
                Vector3 localPosition = sourceGo.transform.localPosition;
                Quaternion localRotation = sourceGo.transform.localRotation;
                if (parent != null)
                {
                    if (worldSpace)
                    {
                        Vector3 position = sourceGo.transform.position;
                        Quaternion rotation = sourceGo.transform.rotation;
                        t.SetParent(parent, false);
                        t.position = position;
                        t.rotation = rotation;
                    }
                    else
                    {
                        t.SetParent(parent, false);
                    }
                }
                place?.Invoke(t);
                return (Object)map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveFlag(source.activeSelf);
            map[source] = copy;
            if (source.transform.GetType() != typeof(Transform))
            {
                copy.AddComponent(source.transform.GetType(), false);
                foreach (FieldInfo field in InstanceFields(source.transform.GetType(), typeof(Transform)))
                {
                    field.SetValue(copy.transform, field.GetValue(source.transform));
                }
            }
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component clone = copy.AddComponent(component.GetType(), false);
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)clone).SetEnabledFlag(behaviour.enabled);
                }
                map[component] = clone;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsNotSerialized)
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            Type type = field.FieldType;
            return !typeof(Delegate).IsAssignableFrom(type) && !type.IsPointer;
        }

        private static IEnumerable<FieldInfo> InstanceFields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        private static void CopySerializedFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            bool engineType = source.GetType().Assembly == typeof(Object).Assembly;
            Type stopAt = source is MonoBehaviour ? typeof(MonoBehaviour) : source is Behaviour ? typeof(Behaviour) : source is Component ? typeof(Component) : typeof(Object);
            foreach (FieldInfo field in InstanceFields(source.GetType(), stopAt))
            {
                if (engineType ? !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType) : IsSerialized(field))
                {
                    field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                }
            }
        }

        private static object CopyObject(object source, Dictionary<object, object> map)
        {
            object copy = Activator.CreateInstance(source.GetType(), true);
            map[source] = copy;
            CopySerializedFields(source, copy, map, 0);
            return copy;
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 10)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (!type.IsSerializable || type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                return value;
            }
            // Unity's serializer needs no constructor: a class without a parameterless one is made uninitialized.
            object clone = type.IsValueType ? value : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopySerializedFields(value, clone, map, depth + 1);
            return clone;
        }
        #endregion
    }
}
