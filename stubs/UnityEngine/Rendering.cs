// Stand-in for Unity's renderers, materials, lights, cameras and render settings: they keep their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }

    public enum DefaultReflectionMode { Skybox, Custom }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public enum LightShadows { None, Hard, Soft }

    public enum ShadowQuality { Disable, HardOnly, All }

    public enum ShadowResolution { Low, Medium, High, VeryHigh }

    [Serializable]
    internal struct ShaderProperty
    {
        public int slot;
        public string name;
        public object value;
    }

    // A list of named shader values (a list, not a dictionary, so that Instantiate copies it).
    internal static class ShaderProperties
    {
        internal static object Get(List<ShaderProperty> list, string name, int slot = -1)
        {
            int i = list.FindIndex(p => p.name == name && p.slot == slot);
            return i < 0 ? null : list[i].value;
        }

        internal static void Set(List<ShaderProperty> list, string name, object value, int slot = -1)
        {
            list.RemoveAll(p => p.name == name && p.slot == slot);
            list.Add(new ShaderProperty { slot = slot, name = name, value = value });
        }

        internal static float Float(object value) => value is float f ? f : value is Vector4 v ? v.x : 0f;

        internal static Color Color(object value) => value is Color c ? c : value is Vector4 v ? new Color(v.x, v.y, v.z, v.w) : new Color(0f, 0f, 0f, 0f);

        internal static Vector4 Vector(object value) => value is Vector4 v ? v : value is Color c ? new Vector4(c.r, c.g, c.b, c.a) : value is float f ? new Vector4(f, 0f, 0f, 0f) : Vector4.zero;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly List<ShaderProperty> globals = new List<ShaderProperty>();

        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
            {
                shaders[name] = shader = new Shader { name = name };
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value) => ShaderProperties.Set(globals, name, value);

        public static float GetGlobalFloat(string name) => ShaderProperties.Float(ShaderProperties.Get(globals, name));
    }

    public class Material : Object
    {
        internal List<ShaderProperty> properties = new List<ShaderProperty>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new List<ShaderProperty>(source.properties);
        }

        private Material()
        {
        }

        public Shader shader { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public Color GetColor(string name) => ShaderProperties.Color(ShaderProperties.Get(properties, name));

        public void SetColor(string name, Color value) => ShaderProperties.Set(properties, name, value);

        public float GetFloat(string name) => ShaderProperties.Float(ShaderProperties.Get(properties, name));

        public void SetFloat(string name, float value) => ShaderProperties.Set(properties, name, value);
    }

    public class MaterialPropertyBlock
    {
        internal List<ShaderProperty> properties = new List<ShaderProperty>();

        public bool isEmpty => properties.Count == 0;

        public void Clear() => properties.Clear();

        public void SetFloat(string name, float value) => ShaderProperties.Set(properties, name, value);

        public void SetColor(string name, Color value) => ShaderProperties.Set(properties, name, value);

        public void SetVector(string name, Vector4 value) => ShaderProperties.Set(properties, name, value);

        public float GetFloat(string name) => ShaderProperties.Float(ShaderProperties.Get(properties, name));

        public Color GetColor(string name) => ShaderProperties.Color(ShaderProperties.Get(properties, name));

        public Vector4 GetVector(string name) => ShaderProperties.Vector(ShaderProperties.Get(properties, name));
    }

    public class Mesh : Object
    {
        private Vector3[] vertexArray = new Vector3[0];

        public Vector3[] vertices
        {
            get => (Vector3[])vertexArray.Clone();
            set
            {
                vertexArray = (Vector3[])value.Clone();
                Bounds box = new Bounds(vertexArray.Length > 0 ? vertexArray[0] : Vector3.zero, Vector3.zero);
                foreach (Vector3 v in vertexArray)
                {
                    box.Encapsulate(v);
                }
                bounds = box;
            }
        }

        public Bounds bounds { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public enum TextureFormat
    {
        RGBA32
    }

    public class Texture2D : Object
    {
        private byte[] data;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }

        public void LoadRawTextureData(byte[] data)
        {
            this.data = (byte[])data.Clone();
        }

        public void Apply()
        {
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (sharedMesh != null && !meshInstanced)
                {
                    sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices };
                    meshInstanced = true;
                }
                return sharedMesh;
            }
            set
            {
                sharedMesh = value;
                meshInstanced = true;
            }
        }

        private bool meshInstanced;
    }

    public class Renderer : Component
    {
        private Material[] materialArray = new Material[0];
        private List<ShaderProperty> blocks = new List<ShaderProperty>();

        public bool enabled { get; set; } = true;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public bool receiveShadows { get; set; } = true;

        public Material[] sharedMaterials { get => (Material[])materialArray.Clone(); set => materialArray = (Material[])value.Clone(); }

        public Material sharedMaterial
        {
            get => materialArray.Length > 0 ? materialArray[0] : null;
            set
            {
                if (materialArray.Length == 0)
                {
                    materialArray = new Material[1];
                }
                materialArray[0] = value;
            }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties) => GetPropertyBlock(properties, -1);

        public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            properties.properties = blocks.FindAll(p => p.slot == materialIndex);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => SetPropertyBlock(properties, -1);

        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
        {
            blocks.RemoveAll(p => p.slot == materialIndex);
            foreach (ShaderProperty p in properties?.properties ?? new List<ShaderProperty>())
            {
                blocks.Add(new ShaderProperty { slot = materialIndex, name = p.name, value = p.value });
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;

        public Vector3 GetPosition(int index) => points[index];

        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
    }

    public struct LOD
    {
        public float screenRelativeTransitionHeight;
        public Renderer[] renderers;

        public LOD(float screenRelativeTransitionHeight, Renderer[] renderers)
        {
            this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
            this.renderers = renderers;
        }
    }

    public class LODGroup : Component
    {
        private LOD[] lods = new LOD[0];

        public LOD[] GetLODs() => (LOD[])lods.Clone();

        public void SetLODs(LOD[] value) => lods = (LOD[])value.Clone();
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;

        public float range { get; set; } = 10f;

        public Color color { get; set; } = Color.white;

        public LightShadows shadows { get; set; } = LightShadows.None;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects)
                {
                    if (go.IsAlive && go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        private float TanHalfFov => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((position.x * 2f - 1f) * TanHalfFov * aspect, (position.y * 2f - 1f) * TanHalfFov, 1f);
            Quaternion rotation = transform.rotation;
            return new Ray(transform.position + rotation * (local * nearClipPlane), rotation * local.normalized);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (local.z * TanHalfFov * aspect) + 1f) * 0.5f, (local.y / (local.z * TanHalfFov) + 1f) * 0.5f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * Screen.width, viewport.y * Screen.height, viewport.z);
        }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f);

        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f);

        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f);

        public static DefaultReflectionMode defaultReflectionMode { get; set; } = DefaultReflectionMode.Skybox;

        public static float reflectionIntensity { get; set; } = 1f;
    }

    public static class QualitySettings
    {
        private static int level = 3;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.High;

        public static int shadowCascades { get; set; } = 4;

        public static float shadowDistance { get; set; } = 150f;

        public static int vSyncCount { get; set; } = 1;

        public static int antiAliasing { get; set; }

        public static int masterTextureLimit { get; set; }

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    // A 1920x1080 monitor at 60 Hz; SetResolution sizes the window on it.
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = Math.Max(1, width);
            Screen.height = Math.Max(1, height);
            fullScreen = fullscreen;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
        }
    }
}
