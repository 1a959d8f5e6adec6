// The scenes of the game, as the Unity player would load them: each method creates the GameObjects and components
// that scene holds and sets their inspector fields. Scene files are not written; these methods stand in for them.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public const string MainMenuScene = "MainMenuScene";
    public const string MainScene = "MainScene";

    public static void Register()
    {
        Engine.RegisterScene(MainMenuScene, BuildMainMenuScene);
        Engine.RegisterScene(MainScene, BuildMainScene);
        // The project's layer collision matrix: a thrown hook meets nothing but the ground (Obstruction).
        int anchor = LayerMask.NameToLayer("Anchor");
        int obstruction = LayerMask.NameToLayer("Obstruction");
        for (int layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(anchor, layer, layer != obstruction);
        }
    }

    /// <summary>Sets an inspector field (public or [SerializeField] private, in the class or a base class).</summary>
    public static T Set<T>(this T target, string field, object value) where T : class
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return target;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}
