using System;
using UnityEngine;

/// <summary>
/// The scene, built in code as Unity would load it: the world and the managers (GameScene.World.cs),
/// then the screens (GameScene.UI.cs). Nothing wakes until the whole scene is built.
/// </summary>
public static partial class GameScene
{
    public static void Load()
    {
        Engine.LoadScene(() => {
            BuildWorld();
            BuildUi();
        });
    }

    /// <summary>
    /// A new GameObject under parent (a root when null), with the given components added in order.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>
    /// A new child with one component of type T, set up by init.
    /// </summary>
    public static T Make<T>(string name, Transform parent, Action<T> init = null) where T : Component
    {
        var c = Make(name, parent, typeof(T)).GetComponent<T>();
        init?.Invoke(c);
        return c;
    }
}
