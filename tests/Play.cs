using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Drives the game as the host does: the scene from GameScene, frames of 1/30 s, touches in screen pixels
// (0,0 bottom left), taps on named buttons. Runs inside a Sandbox. What the game and the stand-ins print
// goes to Log.
public static class Play
{
    public static StringWriter Log;
    // The finger that holds the front foot.
    public static int held;

    // A fresh engine on the profile, with the profile as setup leaves it (a player who finished the tutorial
    // unless told otherwise) and a known seed: the obstacles spawn alike each time.
    public static void Start(bool tutorialDone = true, Action setup = null)
    {
        Console.SetError(Log = new StringWriter());
        Engine.Start();
        UnityEngine.Random.InitState(2);
        if (tutorialDone) ProgressManager.saveFile.finishedTutorial = true;
        setup?.Invoke();
        GameScene.Load();
        Frames(3);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    public static void Wait(float seconds) => Frames(Mathf.CeilToInt(seconds * 30f));

    // Frames until the condition holds, at most the given seconds.
    public static void Until(Func<bool> done, float seconds = 30)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < seconds * 30, "timed out");
            Engine.Frame();
        }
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

    public static void Touch(int finger, float x, float y)
    {
        Engine.TouchDown(finger, new Vector2(x, y));
        Frames(1);
    }

    public static void Lift(int finger)
    {
        Engine.TouchUp(finger);
        Frames(1);
    }

    // The screen (a GlitchUIElement on an object of that name) is showing.
    public static bool Showing(string name) => Object.FindObjectsOfType<GlitchUIElement>().Any(e => e.name == name && e.isShowing);

    // The text of the showing TextMeshProUGUI of that name or parent/name (the last one in creation order).
    public static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().Last(t => t.name == name || t.transform.parent.name + "/" + t.name == name).text;

    // The texts under the showing object of that name.
    public static string[] Texts(string under) => Object.FindObjectsOfType<Transform>().Last(t => t.name == under)
        .GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

    static GameManager Game => GameManager.i;

    // The fingers still down lift; the first touch, on the left foot, starts a run.
    public static void Begin()
    {
        Engine.TouchUp(1);
        Lift(0);
        Touch(0, 897, 360);
        Frames(4);
        held = 0;
    }

    // n steps with alternating fingers: the free one puts its foot down ahead, where nothing lies, then the
    // back one lifts.
    public static void Walk(int n)
    {
        for (int i = 0; i < n && Game.state != GameManager.States.Disabled; i++) Step(Clear(held == 1 ? 897 : 1023, 560));
    }

    // The free finger puts its foot down there, then the back one lifts.
    static void Step(Vector2 p)
    {
        int f = 1 - held;
        Touch(f, p.x, p.y);
        Frames(9);
        Lift(held);
        Frames(4);
        held = f;
    }

    // The point at or beside (x, y) with no obstacle near it on the floor.
    static Vector2 Clear(float x, float y)
    {
        foreach (var dx in new[] { 0, -150, 150, -300, 300, -450, 450 })
        {
            var w = CameraManager.i.cam.ScreenToWorldPoint(new Vector3(x + dx, y));
            if (Physics.OverlapSphere(w.withY(0), 1.5f, LayerMask.GetMask("Obstacle", "Interactable")).Length == 0) return new Vector2(x + dx, y);
        }
        return new Vector2(x, y);
    }

    // Walks toward the nearest obstacle that matches ahead until it is in reach, then steps on it, or that far
    // in front of it.
    public static Obstacle StepOn(Func<Obstacle, bool> which, float ahead = 0)
    {
        for (int i = 0; i < 60; i++)
        {
            var cam = CameraManager.i.cam;
            Vector3 At(Obstacle o) => cam.WorldToScreenPoint(o.transform.position + o.transform.forward * ahead);
            var o = Object.FindObjectsOfType<Obstacle>().Where(which).OrderBy(o => At(o).y).FirstOrDefault(o => At(o).y > 450);
            var p = o == null ? Vector3.zero : At(o);
            if (o != null && p.y < 850 && Mathf.Abs(p.x - 960) < 700)
            {
                Step(p);
                return o;
            }
            Step(Clear((held == 1 ? 897 : 1023) + (o == null ? 0 : Mathf.Clamp(p.x - 960, -250, 250)), 560));
        }
        throw new Exception("no obstacle ahead");
    }

    // Stands still until the hazard burns a foot, then declines to continue.
    public static void Burn()
    {
        Until(() => Game.state == GameManager.States.Disabled);
        ToDeathMenu();
    }

    public static void ToDeathMenu()
    {
        Until(() => Showing("ContinueScreen") || Showing("DeathMenu"));
        if (Showing("ContinueScreen")) Tap("ContinueNoButton");
    }
}
