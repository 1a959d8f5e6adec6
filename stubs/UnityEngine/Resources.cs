// Stand-in for Unity's Resources: each asset is a JSON file under Resources/ in the output folder, read into a new object once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    // A file holds one object: an optional "$type" (class name) and its serialized fields by name. A field that
    // holds an asset names its path; a GameObject or Component field names a prefab of Engine.Prefabs ("Prefab:Component"
    // for a component where the field holds any Object).
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        private static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // The folder the assets are read from; setting it forgets the assets read so far.
        public static string Folder
        {
            get => folder;
            set
            {
                folder = value;
                assets.Clear();
            }
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            path = Normalize(path);
            int colon = path.IndexOf(':');
            if (colon > 0)
            {
                // "Prefab:Component": a component of a host prefab, for a field that holds any Object.
                return Prefab(path.Substring(0, colon), FindType(path.Substring(colon + 1)));
            }
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                return Prefab(path, type);
            }
            if (!assets.TryGetValue(path, out Object asset))
            {
                string file = Path.Combine(folder, path + ".json");
                asset = File.Exists(file) ? Read(path, file, type) : null;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(folder, Normalize(path));
            if (!Directory.Exists(dir))
            {
                return new Object[0];
            }
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                .Select(file => Normalize(Path.ChangeExtension(Path.GetRelativePath(folder, file), null)))
                .OrderBy(p => p, StringComparer.OrdinalIgnoreCase)
                .Select(p => Load(p, type))
                .Where(asset => asset != null)
                .ToArray();
        }

        private static string Normalize(string path) => path.Replace('\\', '/').Trim('/');

        private static Object Prefab(string name, Type type)
        {
            if (!Engine.Prefabs.TryGetValue(name, out GameObject prefab) && !Engine.Prefabs.TryGetValue(Path.GetFileName(name), out prefab))
            {
                return null;
            }
            return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
        }

        private static Object Read(string path, string file, Type requested)
        {
            using JsonDocument document = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            JsonElement root = document.RootElement;
            Type type = root.TryGetProperty("$type", out JsonElement typeName) ? FindType(typeName.GetString()) : requested;
            if (type == null || type.IsAbstract || type == typeof(Object) || !typeof(Object).IsAssignableFrom(type))
            {
                Debug.LogError("Resources: no asset class for " + file);
                return null;
            }
            Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            assets[path] = asset;
            Fill(asset, root);
            return asset;
        }

        private static Type FindType(string name)
        {
            if (!typesByName.TryGetValue(name, out Type found))
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    found = types.FirstOrDefault(t => t.FullName == name) ?? found ?? types.FirstOrDefault(t => t.Name == name);
                }
                typesByName[name] = found;
            }
            return found;
        }

        private static void Fill(object target, JsonElement json)
        {
            Type type = target.GetType();
            bool engineType = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
            foreach (JsonProperty property in json.EnumerateObject())
            {
                if (property.Name == "$type")
                {
                    continue;
                }
                FieldInfo field = FindField(type, property.Name);
                PropertyInfo setter = field == null && engineType ? type.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                if (field != null)
                {
                    field.SetValue(target, Convert(property.Value, field.FieldType));
                }
                else if (setter != null && setter.CanWrite)
                {
                    setter.SetValue(target, Convert(property.Value, setter.PropertyType));
                }
                else
                {
                    Debug.LogWarning("Resources: " + type.Name + " has no serialized field '" + property.Name + "'");
                }
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null && !field.IsInitOnly && (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null))
                {
                    return field;
                }
            }
            return null;
        }

        private static object Convert(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.String ? bool.Parse(json.GetString()) : json.GetBoolean();
            }
            if (type.IsPrimitive)
            {
                object number = json.ValueKind == JsonValueKind.String ? json.GetString() : type == typeof(float) || type == typeof(double) ? json.GetDouble() : json.GetDecimal();
                return System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Reference(json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText(), type);
            }
            if (type.IsArray)
            {
                JsonElement[] items = json.EnumerateArray().ToArray();
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Convert(items[i], type.GetElementType()), i);
                }
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in json.EnumerateArray())
                {
                    list.Add(Convert(item, type.GetGenericArguments()[0]));
                }
                return list;
            }
            if (json.ValueKind == JsonValueKind.Number)
            {
                MethodInfo implicitFromNumber = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsPrimitive);
                if (implicitFromNumber != null)
                {
                    return implicitFromNumber.Invoke(null, new[] { Convert(json, implicitFromNumber.GetParameters()[0].ParameterType) });
                }
            }
            if (json.TryGetProperty("$type", out JsonElement typeName))
            {
                type = FindType(typeName.GetString()) ?? type;
            }
            object value = type == typeof(Color) ? new Color(0f, 0f, 0f, 1f)
                : type.IsValueType ? Activator.CreateInstance(type)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            Fill(value, json);
            return value;
        }

        private static Object Reference(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            Object asset = Load(path, type);
            if (asset == null && !typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)
                && !assets.ContainsKey(Normalize(path)))
            {
                // An asset with no JSON of its own (a sprite, a mesh, a material): a named object that stands for it.
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(Normalize(path));
                assets[Normalize(path)] = asset;
            }
            if (asset == null)
            {
                Debug.LogWarning("Resources: no " + type.Name + " at '" + path + "'");
            }
            return asset;
        }
    }
}
