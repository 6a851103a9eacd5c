using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using CloudOnce;
using CloudOnce.Internal.Utils;
using UnityEngine;

/// <summary>
/// Helpers of the rule tests: the player's fingers on the floor, a death, the saved profile, the logs.
/// </summary>
static class Kit
{
    public static GameManager Game => GameManager.i;

    // The game on a fresh profile, at the start menu; tutorialDone spares the first run the tutorial. The
    // player is outside the GDPR's regions, whatever the machine's locale (the Sandbox restores it).
    public static void Boot(bool tutorialDone = true)
    {
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
        Play.Start(tutorialDone);
        Play.Wait(1);
    }

    // Where the floor point (x, z) is on the screen.
    public static Vector2 At(float x, float z) => CameraManager.i.cam.WorldToScreenPoint(new Vector3(x, 0, z));

    public static void Touch(int finger, float x, float z)
    {
        Engine.TouchDown(finger, At(x, z));
        Play.Frames(1);
    }

    public static void Lift(int finger)
    {
        Engine.TouchUp(finger);
        Play.Frames(1);
    }

    // The hazard reaches the left foot, then the death flow runs for the given seconds.
    public static void Burn(float seconds = 2)
    {
        Game.DangerWasHit(Game.footL);
        Play.Wait(seconds);
    }

    // The profile as saved in the cloud variable.
    public static SaveFile Saved() => JsonUtility.FromJson<SaveFile>(CloudVariables.PlayerProfile.FromBase64StringToString());

    public static string Logs(Action action)
    {
        var log = new StringWriter();
        var err = Console.Error;
        Console.SetError(log);
        try { action(); }
        finally { Console.SetError(err); }
        return log.ToString();
    }

    // What the stand-ins keep and the game can't show: the live coroutines of a script, the running tweens.
    const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    public static int Coroutines(MonoBehaviour owner)
    {
        var of = typeof(Coroutine).GetField("owner", Hidden);
        return ((IList)typeof(Engine).GetField("routines", Hidden).GetValue(null)).Cast<object>().Count(c => of.GetValue(c) == (object)owner);
    }

    public static IList Tweens() => (IList)typeof(DG.Tweening.DOTween).GetField("tweens", Hidden).GetValue(null);
}
