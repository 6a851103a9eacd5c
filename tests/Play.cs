using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the game as the host does: the scene from GameScene, frames of 1/30 s, touches in screen
/// pixels, taps on named buttons. Runs inside a Sandbox.
/// </summary>
public static class Play
{
    public static void Start()
    {
        Engine.Start();
        GameScene.Load();
        Frames(2);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
        }
    }

    public static void Wait(float seconds)
    {
        Frames(Mathf.CeilToInt(seconds * 30f));
    }

    public static void Tap(string name)
    {
        Assert.True(Engine.Tap(name), "no button " + name);
        Frames(1);
    }

    public static void Key(KeyCode key)
    {
        Engine.KeyDown(key);
        Frames(1);
    }

    /// <summary>
    /// The screen (a GlitchUIElement on an object of that name) is showing.
    /// </summary>
    public static bool Showing(string name)
    {
        return Object.FindObjectsOfType<GlitchUIElement>().Any(e => e.name == name && e.isShowing);
    }
}
