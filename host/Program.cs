/*
 * Drives the game headlessly from text. Main reads the device from the environment, boots the
 * engine, loads the scene and runs a first frame. It then reads one command per line, and every
 * command line (unknown or failing ones included) is followed by one fixed-step frame. Run sends
 * each command to Engine's input and time calls. Screens and World print the visible UI tree and
 * the on-screen game objects, reading GameManager, CameraManager and FireManager singletons.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

// Plays the engine's part: boots the game, then runs one command a line from standard input (see README).
static class Program
{
    /// <summary>
    /// Fixed frame step, so every run of the same commands advances game time identically: 30
    /// frames make one second.
    /// </summary>
    const float Dt = 1f / 30;
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so "0.5" works under any system
    /// locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static void Main()
    {
        // The device, from the environment: a RuntimePlatform name, the app's id and the device model.
        if (Environment.GetEnvironmentVariable("UNITY_PLATFORM") is string platform) Engine.platform = Enum.Parse<RuntimePlatform>(platform, true);
        Engine.identifier = Environment.GetEnvironmentVariable("UNITY_IDENTIFIER") ?? Engine.identifier;
        Engine.deviceModel = Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? Engine.deviceModel;
        Engine.Start();
        GameScene.Load();
        Engine.Frame(Dt);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Everything after '#' is a comment; a line that is only a comment or blank runs no
            // frame.
            int c = line.IndexOf('#');
            var a = (c < 0 ? line : line[..c]).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            // The command is echoed only when stdin is redirected, so a transcript shows each
            // command above its output.
            if (Console.IsInputRedirected) Console.WriteLine("> " + string.Join(' ', a));
            if (a[0] == "quit") break;
            // A failing command is reported and the loop goes on, still running the frame below.
            try { Run(a); }
            catch (Exception e) { Console.WriteLine($"error: {a[0]}: {e.GetType().Name}: {e.Message}"); }
            Engine.Frame(Dt);
        }
        Engine.Shutdown();
    }

    /// <summary>
    /// Float parsing that uses the invariant culture, so a decimal point is always '.'.
    /// </summary>
    static float F(string s) => float.Parse(s, Inv);

    // Runs one command; the caller then runs one frame.
    static void Run(string[] a)
    {
        switch (a[0])
        {
            case "frames":
                // Stops early once the game asks to quit; with the caller's frame, "frames 3"
                // advances four frames.
                for (int n = int.Parse(a[1]); n > 0 && !Engine.quitRequested; n--) Engine.Frame(Dt);
                break;
            case "wait":
                // Game time; a cap on real time ends the wait when the game's clock is stopped (timeScale 0).
                float s = F(a[1]), end = Time.time + s, cap = Time.unscaledTime + s * 4 + 1;
                // The do-while runs at least one frame; the 1e-4 tolerance absorbs float drift
                // from summing Dt.
                do Engine.Frame(Dt); while (Time.time < end - 1e-4f && !Engine.quitRequested && Time.unscaledTime < cap);
                if (Time.time < end - 1e-4f) Console.WriteLine("wait: game time stopped");
                break;
            case "touch":
                int f = int.Parse(a[1]);
                if (a[2] == "down") Engine.TouchDown(f, new Vector2(F(a[3]), F(a[4])));
                else if (a[2] == "move") Engine.TouchMove(f, new Vector2(F(a[3]), F(a[4])));
                else if (a[2] == "up") Engine.TouchUp(f);
                else Console.WriteLine("error: touch F down X Y | move X Y | up");
                break;
            case "tap":
                // The rest of the line is rejoined, so button names containing spaces work.
                var name = string.Join(' ', a[1..]);
                if (!Engine.Tap(name, out bool covered)) Console.WriteLine((covered ? "covered: " : "no such button: ") + name);
                break;
            case "key":
                // The key name is matched case-insensitively against KeyCode.
                if (Enum.TryParse(a[1], true, out KeyCode k)) Engine.KeyDown(k);
                else Console.WriteLine("error: no such key: " + a[1]);
                break;
            case "tilt": Engine.SetTilt(F(a[1])); break;
            case "pause": Engine.SetPaused(true); break;
            case "resume": Engine.SetPaused(false); break;
            case "screen": Screens(); break;
            case "world": World(); break;
            default: Console.WriteLine("error: unknown command: " + a[0]); break;
        }
    }

    /// <summary>
    /// A screen counts as showing when its component is enabled and its object is active in the
    /// hierarchy.
    /// </summary>
    static bool Shows(GlitchUIElement e) => e != null && e.enabled && e.gameObject.activeInHierarchy;

    static void Screens()
    {
        // Only screens with no showing ancestor start here; Walk prints nested ones under their
        // parent.
        foreach (var e in Object.FindObjectsOfType<GlitchUIElement>())
            if (Shows(e) && !Inside(e.transform.parent)) PrintScreen(e, "");
        var g = GameManager.i;
        // The run's distance and coins, while they show.
        if (g.destinationPointer.gameObject.activeInHierarchy) Walk(g.destinationPointer.transform, "");
        Console.WriteLine($"run state={g.state} distance={Mathf.RoundToInt(g.GetDistanceWalkedThisRun())} coins={g.coinsCollectedThisRun} saved={ProgressManager.GetCoins()}");
    }

    /// <summary>
    /// Walks up the parents; true if any ancestor carries a showing screen.
    /// </summary>
    static bool Inside(Transform t) => t != null && (Shows(t.GetComponent<GlitchUIElement>()) || Inside(t.parent));

    // A showing screen: its texts and buttons in hierarchy order, showing screens inside it nested.
    static void PrintScreen(GlitchUIElement e, string ind)
    {
        // "(active)" marks a screen that is visible but whose isShowing flag is false.
        Console.WriteLine($"{ind}screen {e.name}{(e.isShowing ? "" : " (active)")}");
        Walk(e.transform, ind + "  ");
    }

    static void Walk(Transform t, string ind)
    {
        foreach (Transform c in t)
        {
            // Inactive children and their whole subtrees are skipped.
            if (!c.gameObject.activeSelf) continue;
            var e = c.GetComponent<GlitchUIElement>();
            // A nested showing screen prints its own subtree through PrintScreen, so Walk does not
            // descend into it again.
            if (Shows(e)) { PrintScreen(e, ind); continue; }
            var b = c.GetComponent<GlitchUIButton>();
            // A button shows with its toggle state and its labels; other texts show on their own.
            if (b != null && b.enabled)
                Console.WriteLine($"{ind}button {c.name}{(b is SmoofUIButton s ? (s.toggleState ? " on" : " off") : "")}"
                    + string.Concat(c.GetComponentsInChildren<TextMeshProUGUI>().Where(Visible).Select(x => " \"" + Text(x) + "\"")));
            else
            {
                var x = c.GetComponent<TextMeshProUGUI>();
                if (Visible(x)) Console.WriteLine($"{ind}text {c.name}: {Text(x)}");
                // Non-button children are walked at the same indentation, so plain containers add
                // no nesting; a button's subtree is not walked.
                Walk(c, ind);
            }
        }
    }

    static bool Visible(TextMeshProUGUI x) => x != null && x.enabled && x.gameObject.activeInHierarchy && !string.IsNullOrWhiteSpace(x.text);

    /// <summary>
    /// Newlines become " / " so each text stays on one output line.
    /// </summary>
    static string Text(TextMeshProUGUI x) => x.text.Trim().Replace("\n", " / ");

    /// <summary>
    /// Screen position rounded to whole pixels, x then y.
    /// </summary>
    static string Point(Vector3 p) => $"{Mathf.RoundToInt(p.x)},{Mathf.RoundToInt(p.y)}";

    static void World()
    {
        var cam = CameraManager.i.cam;
        foreach (var f in GameManager.i.feet)
            Console.WriteLine($"foot {f.name} {f.state} {Point(cam.WorldToScreenPoint(f.transform.position))}");
        var h = FireManager.i.transform.position;
        Console.WriteLine($"hazard z={h.z.ToString("0.0", Inv)} y={Mathf.RoundToInt(cam.WorldToScreenPoint(h).y)}");
        foreach (var o in Object.FindObjectsOfType<Obstacle>())
        {
            var p = cam.WorldToScreenPoint(o.transform.position);
            // Obstacles whose screen position falls outside the screen rectangle are left out.
            if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height) continue;
            var r = o.GetComponent<RoombaBehavior>();
            Console.WriteLine($"obstacle {o.name} {LayerMask.LayerToName(o.gameObject.layer)} {Point(p)}{(r != null ? " " + r.type : "")}");
        }
    }
}
