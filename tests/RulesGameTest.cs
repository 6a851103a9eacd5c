using UnityEngine;
using Xunit;
using static GameManager;

/// <summary>
/// The rules of a run: which foot a touch puts down and the states that follow, the hazard's pacing,
/// when the continue screen comes, and what the death screen saves.
/// </summary>
public class RulesGameTest
{
    // The foot that holds the finger, and the game's state.
    static string Who(int finger) => (Kit.Game.footL.fingerID == finger ? "L " : Kit.Game.footR.fingerID == finger ? "R " : "- ") + Kit.Game.state;

    [Fact]
    public void TouchesPickTheFootByPriorityAndSetTheState() => Sandbox.Run(Feet);

    static void Feet()
    {
        Kit.Boot();
        var g = Kit.Game;
        var cam = CameraManager.i.cam;
        // A touch near a foot that allows it takes that foot, strictly nearer than minDistanceToHitFoot.
        var right = g.footR.transform.position;
        var at = Kit.At(right.x + .9f, right.z + .6f);
        float d = Vector3.Distance(cam.ScreenToWorldPoint(at).withY(0), right.withY(0));
        g.settings.feet.minDistanceToHitFoot = d;
        Engine.TouchDown(0, at);
        Play.Frames(1);
        string edge = Who(0);
        Kit.Lift(0);
        UiManager.i.GoHome();
        g.settings.feet.minDistanceToHitFoot = d + 1e-4f;
        Engine.TouchDown(1, at);
        Play.Frames(1);
        Assert.Equal(("L OneFinger", "R OneFinger"), (edge, Who(1)));
        Kit.Lift(1);
        UiManager.i.GoHome();
        g.settings.feet.minDistanceToHitFoot = 1.2f;
        // Touches away from the feet: the next candidate is right Up, left Up, left Lifting, right Lifting,
        // left Disabled, in that order (both Up never happens: a lifted foot lingers while the other is Up).
        var seen = new System.Collections.Generic.List<string>();
        Kit.Touch(0, -3, 2);
        seen.Add(Who(0));
        Play.Wait(.5f);
        Kit.Touch(1, 3, 2);
        seen.Add(Who(1));
        Kit.Lift(0);
        Play.Wait(.5f);
        seen.Add(Who(0));
        Kit.Lift(1);
        seen.Add(Who(1));
        Kit.Touch(2, -3, 4);
        seen.Add(Who(2));
        Play.Wait(.5f);
        Kit.Lift(2);
        Kit.Touch(3, 3, 4);
        seen.Add(Who(3));
        Kit.Touch(4, -3, 6);
        seen.Add(Who(4));
        Engine.TouchUp(3);
        Engine.TouchUp(4);
        Play.Frames(1);
        seen.Add(Who(4));
        Kit.Touch(5, 2, 7);
        seen.Add(Who(5));
        Assert.Equal(new[] { "L OneFinger", "R BothFingers", "- OneFinger", "- NoFingers", "L OneFinger", "R OneFinger", "L BothFingers", "- NoFingers", "L OneFinger" }, seen);
    }

    [Fact]
    public void HazardPacesByItsCurveSnapsUpAndStaysStillOutOfRuns() => Sandbox.Run(Hazard);

    static void Hazard()
    {
        Kit.Boot(false);
        ref var g = ref Kit.Game.settings.game;
        var fire = FireManager.i.transform;
        float z = fire.position.z, dt = 1 / 30f;
        // Still before the first touch, and through the tutorial's run.
        Play.Wait(1);
        Kit.Touch(0, 0, 2);
        Play.Wait(1);
        Assert.True(TutorialManager.i.isActive);
        Assert.Equal(z, fire.position.z);
        UiManager.i.GoHome();
        Kit.Lift(0);
        ProgressManager.saveFile.finishedTutorial = true;
        // A run on the left foot's spot, so the camera stays at 4 m: half way to firespeedMaxAtDistance
        // on the linear pacing curve gives half way between the speeds.
        Kit.Touch(0, -.7f, 0);
        g.firespeedMaxAtDistance = 2 * Kit.Game.GetCurrentCameraDistanceInMeters();
        z = fire.position.z;
        Play.Frames(1);
        Assert.Equal(g.firespeedMinMax.Lerp(.5f) * dt, fire.position.z - z, 4);
        g.firespeedPacing = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        z = fire.position.z;
        Play.Frames(1);
        Assert.Equal(g.firespeedMinMax.max * dt, fire.position.z - z, 4);
        // Too far behind, it comes up to fireMaxDistanceFromFeet behind the camera.
        float cam = CameraManager.i.cam.transform.position.z;
        fire.position = fire.position.withZ(cam - 20);
        Play.Frames(1);
        Assert.Equal(cam - g.fireMaxDistanceFromFeet, fire.position.z);
        // Still once the run is over.
        Kit.Burn(1);
        z = fire.position.z;
        Play.Wait(1);
        Assert.Equal(z, fire.position.z);
    }

    [Fact]
    public void ContinueComesFromTheAdBaselineOnAndCoinsPayForIt() => Sandbox.Run(Continue);

    static void Continue()
    {
        Kit.Boot();
        ProgressManager.AddCoins(150);
        // A run whose front foot is 2 m ahead: its distance is the baseline, or just short of it.
        Kit.Touch(0, 0, 2);
        float d = Kit.Game.GetDistanceWalkedThisRun();
        ProgressManager.SetAdBaseline(d);
        Kit.Burn();
        bool offered = Play.Showing("ContinueScreen");
        // Paid with coins, the run goes on.
        Play.Tap("ContinueCoinsButton");
        Assert.Equal((true, false, States.WaitForFirstTouches, 50), (offered, Play.Showing("ContinueScreen"), Kit.Game.state, ProgressManager.GetCoins()));
        UiManager.i.GoHome();
        Kit.Touch(1, 0, 2);
        ProgressManager.SetAdBaseline(d + .01f);
        Kit.Burn();
        Assert.Equal((false, true), (Play.Showing("ContinueScreen"), Play.Showing("DeathMenu")));
    }

    [Fact]
    public void DeathScreenSavesTheRunsCountersBestAndStarterPack() => Sandbox.Run(Death);

    static void Death()
    {
        Kit.Boot();
        // This run is the third, when the starter pack is first offered.
        ProgressManager.IncreaseGamesPlayed();
        ProgressManager.IncreaseGamesPlayed();
        Kit.Touch(0, 0, 2);
        Kit.Game.AddCoins(7);
        Kit.Game.cockroachesThisRun = 2;
        Kit.Burn();
        var saved = Kit.Saved();
        Assert.Equal((2, 4, true), (saved.cockroachCounter, saved.bestDistance, saved.starterPackAt > 0));
    }
}
