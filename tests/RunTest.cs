/*
 * Plays whole runs through the Play driver and checks what the game shows, saves and plays at each
 * turn: the first and later starts, walking, the two deaths, the continue, missions and their
 * level rewards, pause, tutorial, mascot, obstacles, sound and haptics. Each Fact runs its body in
 * a Sandbox on a fresh game, except Boot, where BootAgain's checks only hold on the profile
 * BootFirst played into. Level drives the debug menu to finish a level's missions and lands on its
 * reward screen; MissionsBody calls it four times in a row.
 */
using System.Linq;
using CloudOnce;
using CloudOnce.Internal.Utils;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The run and what follows it.
public class RunTest
{
    static GameManager Game => GameManager.i;

    /// <summary>
    /// The inner run goes first, and its result is handed to the outer one, so BootAgain starts on
    /// what BootFirst saved.
    /// </summary>
    [Fact] public void Boot() => Sandbox.Run(BootAgain, Sandbox.Run(BootFirst));

    static void BootFirst()
    {
        Play.Start();
        Assert.True(Play.Showing("StartMenu"));
        Assert.True(SoundManager.i.menuMusicSource.isPlaying);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(3, MissionManager.i.activeMissions.Length);
        // The profile is read back from the cloud variable (base64, then JSON); a set firstBootAt
        // shows the first start saved it.
        var saved = JsonUtility.FromJson<SaveFile>(CloudVariables.PlayerProfile.FromBase64StringToString());
        Assert.NotEqual(0, saved.firstBootAt);
        Play.Begin();
        Play.Walk(2);
        Play.Burn();
        // From the death menu to the debug menu; unlock-all is what BootAgain sees as six owned
        // shoes.
        Play.Tap("HomeButton");
        Play.Tap("DebugButton");
        Play.Tap("DebugAddCoins");
        Play.Tap("DebugUnlockAll");
    }

    static void BootAgain()
    {
        // Started with tutorialDone false, the start menu still shows, as the saved profile holds
        // the tutorial as finished.
        Play.Start(false);
        Assert.True(Play.Showing("StartMenu"));
        Assert.True(ProgressManager.saveFile.finishedTutorial);
        Assert.Equal(1, ProgressManager.GetCoins());
        Assert.True(ProgressManager.GetBestDistance() > 0);
        Assert.Equal(6, ProgressManager.GetShoeUnlockCount());
    }

    [Fact] public void Walk() => Sandbox.Run(WalkBody);

    static void WalkBody()
    {
        Play.Start();
        var cam = CameraManager.i.cam;
        // The world point under the first touch, for checking that the left foot lands under the
        // finger.
        var w = cam.ScreenToWorldPoint(new Vector3(897, 360));
        Play.Touch(0, 897, 360);
        Assert.False(Play.Showing("StartMenu"));
        Assert.True(Play.Showing("InGameUI"));
        Assert.True(SoundManager.i.gameMusicSource.isPlaying);
        Assert.Equal(FootController.States.Down, Game.footL.state);
        Assert.Equal(w.x, Game.footL.transform.position.x, 2);
        // The right foot goes down ahead, slides with its finger, and the left foot lifts.
        w = cam.ScreenToWorldPoint(new Vector3(1100, 600));
        Play.Touch(1, 1100, 600);
        Assert.Equal(w.z, Game.footR.transform.position.z, 2);
        Engine.TouchMove(1, new Vector2(1190, 600));
        Play.Frames(1);
        // Moving the finger 90 pixels right moves the foot about one world unit along x, checked
        // to one decimal.
        Assert.Equal(w.x + 1, Game.footR.transform.position.x, 1);
        Play.Lift(0);
        // Lifting finger 0 sets the left foot Lifting at once; it is Up ten frames later.
        Assert.Equal(FootController.States.Lifting, Game.footL.state);
        Play.Frames(10);
        Assert.Equal(FootController.States.Up, Game.footL.state);
        Play.held = 1;
        Play.Walk(25);
        // Twenty-five steps leave between 10 and 20 footprints, and the fire and the floor have
        // both moved past z 20.
        Assert.InRange(ShoeManager.instance.footprintFolder.childCount, 10, 20);
        Assert.True(FireManager.i.transform.position.z > 20);
        Assert.True(Object.FindObjectsOfType<Floor>()[0].transform.position.z >= 20);
        Assert.True(Play.Showing("InGameUI"));
        // With one foot down the view turns about it as the device tilts; the in-game UI then hides and
        // the run's distance and coins show.
        Engine.SetTilt(40);
        Play.Wait(1);
        Assert.Equal(Game.footL.transform, CameraManager.i.currentPivot);
        // DeltaAngle brings the turn into -180..180, so a 40 degree tilt must read as -30 to -45.
        Assert.InRange(Mathf.DeltaAngle(0, CameraManager.i.GetRelativeRotation()), -45, -30);
        Assert.False(Play.Showing("InGameUI"));
        // The run's distance shows rounded to whole metres with an "m", for example 12.6 as "13m".
        Assert.Equal(Mathf.RoundToInt(Game.GetDistanceWalkedThisRun()) + "m", Play.Text("RunDistance"));
        Assert.Equal("0", Play.Text("RunCoins"));
    }

    [Fact] public void TripOrBurn() => Sandbox.Run(TripOrBurnBody);

    static void TripOrBurnBody()
    {
        Play.Start();
        Play.Begin();
        // The cockroach is stomped first, which doesn't end the run; the box then trips the
        // player, disabling the game and recording the box as the obstacle hit.
        Play.StepOn(o => o.GetComponent<CockroachBehavior>() != null);
        var box = Play.StepOn(o => o.name.StartsWith("Box"));
        Assert.Equal(GameManager.States.Disabled, Game.state);
        Assert.Equal(box, Game.hitObstacle);
        int m = Mathf.RoundToInt(Game.GetDistanceWalkedThisRun());
        Play.ToDeathMenu();
        Play.Wait(3);
        // On this first death the run's distance is also the top, so the new-top badge shows.
        Assert.Equal(m + "m", Play.Text("Meters"));
        Assert.Equal("TOP " + m + "m", Play.Text("MetersTop"));
        Assert.True(Play.Showing("DeathMenu") && GameObject.Find("NewTopScore") != null);
        // The 5 coins and the cockroach counter of 1 are what this run's stomp and trip leave,
        // shown and saved.
        Assert.Equal("5", Play.Text("Coins"));
        Assert.Equal(5, ProgressManager.GetCoins());
        Assert.Equal(1, ProgressManager.saveFile.cockroachCounter);
        Assert.Contains(Play.Text("DeathMascot/Speech"), Lines("mascot.box."));
        // The replay holds one obstacle, the box tripped over.
        Assert.Equal(1, ActionReplayManager.i.obstacleParent.childCount);
        Assert.Equal("Level 1", Play.Text("MissionsLevel"));
        Assert.True(Play.Showing("Offers"));
        // A burn: the fire line, and two shoes in the hazard.
        Play.Tap("PlayAgainButton");
        Play.Begin();
        Play.Burn();
        Play.Wait(3);
        // A burn before any step gives 0m, which beats no top, so no badge.
        Assert.Equal("0m", Play.Text("Meters"));
        Assert.Null(GameObject.Find("NewTopScore"));
        Assert.Contains(Play.Text("DeathMascot/Speech"), Lines("mascot.fire."));
        Assert.Equal(1, ActionReplayManager.i.footFire2Parent.childCount);
        Assert.False(ActionReplayManager.i.obstacleParent.gameObject.activeSelf);
    }

    /// <summary>
    /// The three translated lines of a mascot key prefix, from prefix1 to prefix3; the speech must
    /// be one of them.
    /// </summary>
    static string[] Lines(string prefix) => Enumerable.Range(1, 3).Select(n => I2.Loc.LocalizationManager.GetTranslation(prefix + n)).ToArray();

    [Fact] public void Continue() => Sandbox.Run(ContinueBody);

    static void ContinueBody()
    {
        Play.Start();
        Play.Begin();
        Play.StepOn(o => o.GetComponent<CockroachBehavior>() != null);
        Play.Walk(12);
        float d = Game.GetDistanceWalkedThisRun();
        // The distance must pass the ad baseline first, as the continue screen is awaited on that.
        Assert.True(d > ProgressManager.GetAdBaseline());
        Play.Until(() => Play.Showing("ContinueScreen"));
        Play.Tap("ContinueAdButton");
        // Waits up to 3 for the continue screen to go after the ad.
        Play.Until(() => !Play.Showing("ContinueScreen"), 3);
        Assert.False(Play.Showing("DeathMenu"));
        // A continue goes back to waiting for the first touches, keeping the run's distance, coins
        // and cockroaches.
        Assert.Equal(GameManager.States.WaitForFirstTouches, Game.state);
        Assert.Equal(d, Game.GetDistanceWalkedThisRun(), 1);
        Assert.Equal(5, Game.coinsCollectedThisRun);
        Assert.Equal(1, Game.cockroachesThisRun);
        // The run goes on; its next death leads to the death menu.
        Play.Begin();
        Play.Walk(2);
        Assert.True(Game.GetDistanceWalkedThisRun() > d + 2);
        Play.Until(() => Play.Showing("DeathMenu"));
        // The continued run's coins are in the profile once, 5, after its second death.
        Assert.Equal(5, ProgressManager.GetCoins());
    }

    [Fact] public void Missions() => Sandbox.Run(MissionsBody);

    static void MissionsBody()
    {
        Play.Start();
        Play.Begin();
        // The second mission already reads 1 / 3, as the run has begun.
        Assert.Equal(new[] { "Walk 20m in one run", "0%", "Play 3 runs", "1 / 3", "Stomp 3 cockroaches", "0 / 3" }, Play.Texts("GameMissions"));
        Play.Walk(3);
        Play.Burn();
        // The target is 20m, so each metre is 5 percent, cut down: 3.4m gives 17.
        int p = Mathf.FloorToInt(Game.GetDistanceWalkedThisRun() * 5);
        // The death menu lists the level, then for each slot its number, description and progress.
        Assert.Equal(new[] { "Level 1", "1", "Walk 20m in one run", p + "%", "2", "Play 3 runs", "1 / 3", "3", "Stomp 3 cockroaches", "0 / 3" }, Play.Texts("MissionList"));
        // Each level's missions done (through the debug menu): its reward, then the next level.
        Level();
        Assert.True(Play.Showing("GiftMenu"));
        Play.Tap("GiftKickButton");
        Play.Tap("GiftKickButton");
        Play.Tap("GiftKickButton");
        Play.Tap("GiftPlayButton");
        // Three kicks and play leave between 50 and 99 coins.
        Assert.InRange(ProgressManager.GetCoins(), 50, 99);
        Assert.Equal("Level 2", Play.Text("MissionsLevel"));
        // Level 2's first mission is the kick mission RoombasAndBall also starts with.
        Assert.Equal("Kick 2 balls in one run", Play.Text("MissionBlock1/Description"));
        Level();
        Assert.True(Play.Showing("UnlockMenu"));
        // Level 2's reward is this skin, and its shoe becomes unlocked with it.
        Assert.Equal("game.skin.slipper.pink", UiManager.i.unlockMenu.skin.IAPid);
        Assert.Equal(ProgressManager.LockState.Unlocked, ProgressManager.GetShoeLockState(UiManager.i.unlockMenu.skin.avatar));
        Play.Tap("UnlockCloseButton");
        Level();
        Play.Tap("UnlockCloseButton");
        Level();
        Assert.True(Play.Showing("GiftMenu"));
        // After the last level the death menu shows the final missions panel in place of the
        // mission list.
        Assert.True(Play.Showing("DeathMenu") && GameObject.Find("MissionsFinal") != null);
        Assert.Null(GameObject.Find("MissionList"));
    }

    /// <summary>
    /// Closes what may cover the death menu, finishes the missions through the debug menu, plays a
    /// run into a burn, waits up to 6 for the reward button and taps it, which leads to that
    /// level's reward screen.
    /// </summary>
    static void Level()
    {
        if (Play.Showing("CoinDoublerPopup")) Play.Tap("StarterCloseButton");
        if (UiManager.i.deathMenu.IsMissionsPanelOpen()) Play.Tap("MissionsBackButton");
        Play.Wait(.5f);
        Play.Tap("HomeButton");
        Play.Tap("DebugButton");
        Play.Tap("DebugFinishMissions");
        Play.Tap("DebugCloseButton");
        Play.Begin();
        Play.Burn();
        Play.Until(() => GameObject.Find("RewardButton") != null, 6);
        if (Play.Showing("CoinDoublerPopup")) Play.Tap("StarterCloseButton");
        Play.Wait(.5f);
        Play.Tap("RewardButton");
    }

    [Fact] public void Pause() => Sandbox.Run(PauseBody);

    static void PauseBody()
    {
        Play.Start();
        Play.Begin();
        Play.Walk(2);
        // Pausing the app brings up the pause screen, and the fire then keeps its place for two
        // seconds.
        Engine.SetPaused(true);
        Play.Frames(1);
        Assert.True(Play.Showing("PauseScreen"));
        float z = FireManager.i.transform.position.z;
        Play.Wait(2);
        Assert.Equal(z, FireManager.i.transform.position.z);
        Engine.SetPaused(false);
        // Here the game resumes once the app is unpaused and Resume is tapped; the fire then moves
        // on.
        Play.Tap("ResumeButton");
        Play.Wait(1);
        Assert.True(FireManager.i.transform.position.z > z);
        Engine.SetPaused(true);
        Play.Tap("PauseHomeButton");
        Assert.True(Play.Showing("StartMenu"));
        // Going home from the pause screen must leave time at normal speed.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact] public void Tutorial() => Sandbox.Run(TutorialBody);

    static void TutorialBody()
    {
        Play.Start(false);
        Play.Begin();
        // On the first tutorial the reset button shows but the quit button does not.
        Assert.True(Play.Showing("TutorialMenu"));
        Assert.NotNull(GameObject.Find("TutorialResetButton"));
        Assert.Null(GameObject.Find("TutorialQuitButton"));
        float z = FireManager.i.transform.position.z;
        // A step into the hazard is undone.
        Play.Touch(1, 1023, 20);
        Assert.Equal(FootController.States.Lifting, Game.footR.state);
        Play.Wait(1);
        Assert.Equal(I2.Loc.LocalizationManager.GetTranslation("tutorial.illegal"), Play.Text("TutorialText"));
        Play.Lift(1);
        Play.Walk(8);
        Engine.SetTilt(30);
        Play.Wait(1);
        // In the tutorial the fire does not advance, whatever the walk and tilt.
        Assert.Equal(z, FireManager.i.transform.position.z);
        Assert.True(TutorialManager.i.isActive);
        Play.Walk(5);
        // Five more steps end it: the profile saves finishedTutorial and the analytics event is
        // sent.
        Assert.False(TutorialManager.i.isActive);
        Assert.Contains("\"finishedTutorial\":true", CloudVariables.PlayerProfile.FromBase64StringToString());
        Assert.Contains(UnityEngine.Analytics.AnalyticsEvent.sent, e => e.Key == "tutorial_complete");
        // Replayed from the settings, it can be restarted, or quit now that it was finished once.
        Play.Burn();
        Play.Tap("HomeButton");
        Play.Tap("SettingsButton");
        Play.Tap("TutorialButton");
        Assert.True(TutorialManager.i.isActive && Play.Showing("TutorialMenu"));
        Play.Begin();
        Play.Walk(2);
        Play.Tap("TutorialResetButton");
        // A reset goes back to waiting for the first touches, with the distance at zero.
        Assert.Equal(GameManager.States.WaitForFirstTouches, Game.state);
        Assert.Equal(0, Game.GetDistanceWalkedThisRun(), 1);
        Play.Tap("TutorialQuitButton");
        Assert.True(Play.Showing("StartMenu"));
        Assert.False(TutorialManager.i.isActive);
    }

    [Fact] public void Mascot() => Sandbox.Run(MascotBody);

    static void MascotBody()
    {
        Play.Start();
        Play.Begin();
        Play.Burn();
        Play.Frames(5);
        var face = MascotteManager.i.GetComponentInChildren<Animator>();
        string line = Play.Text("DeathMascot/Speech");
        // While the mascot talks, talkid is 1 to 4 and a generated voice source plays.
        Assert.InRange(face.GetInteger("talkid"), 1, 4);
        Assert.Contains(SoundManager.i.generatedSources, s => s.isPlaying);
        Play.Until(() => face.GetInteger("talkid") == 0, 10);
        Assert.Contains(Play.Text("DeathMascot/Speech"), Lines("mascot.fire."));
        // The text when talkid is back at 0 is a whole fire line and begins with the text of five
        // frames in, so the line is written out as it goes.
        Assert.StartsWith(line, Play.Text("DeathMascot/Speech"));
        Assert.Equal(1, face.speed);
        // Once done talking, the face plays at speed 1 and the mascot is back at height 0.
        Assert.Equal(0, MascotteManager.i.transform.localPosition.y, 2);
    }

    [Fact]
    public void Obstacles()
    {
        // Two separate sandboxes, each with its own game and profile.
        Sandbox.Run(RoombasAndBall);
        Sandbox.Run(Asteroids);
    }

    /// <summary>
    /// For an obstacle with no RoombaBehavior the null never equals a type, so it is false.
    /// </summary>
    static bool Is(Obstacle o, RoombaBehavior.RoombaType t) => o.GetComponent<RoombaBehavior>()?.type == t;

    static void RoombasAndBall()
    {
        // Level 2: its first mission counts kicks.
        Play.Start(true, () => { for (int i = 0; i < MissionManager.MISSIONCOUNT; i++) ProgressManager.SetNewMission(i, 3 + i); });
        Play.Begin();
        var ball = Play.StepOn(o => o.GetComponent<BallBehavior>() != null, -.3f);
        // The kicked ball turns non-kinematic with a force on it, and the kick counts for the
        // first mission.
        Assert.False(ball.GetComponent<Rigidbody>().isKinematic);
        Assert.NotEqual(Vector3.zero, ball.GetComponent<Rigidbody>().addedForce);
        Assert.Equal(1, ProgressManager.GetMissionProgress(0));
        // A roomba turns from a foot in its way; an axe roomba spins where it stands.
        var roomba = Play.StepOn(o => Is(o, RoombaBehavior.RoombaType.regular), 1.2f);
        var at = roomba.transform.position;
        var axe = Object.FindObjectsOfType<RoombaBehavior>().First(r => r.type == RoombaBehavior.RoombaType.axe).transform;
        var spin = axe.rotation;
        Play.Frames(15);
        // Over 15 frames the roomba moves less than .3, and the player is not tripped.
        Assert.True((roomba.transform.position - at).magnitude < .3f);
        Assert.NotEqual(GameManager.States.Disabled, Game.state);
        Assert.NotEqual(spin, axe.rotation);
        // A knife roomba drives into it: the player trips, and the replay breaks it loose.
        var knife = Play.StepOn(o => Is(o, RoombaBehavior.RoombaType.knife), 1.2f);
        Play.Until(() => Game.state == GameManager.States.Disabled, 3);
        Assert.Equal(knife, Game.hitObstacle);
        Play.ToDeathMenu();
        Play.Wait(2);
        // In the replay the knife roomba's copy is non-kinematic.
        Assert.False(ActionReplayManager.i.obstacleParent.GetComponentInChildren<Rigidbody>().isKinematic);
    }

    static void Asteroids()
    {
        Play.Start(true, () =>
        {
            // Before start the profile owns the moonboot and the stored shoe choice is changed;
            // the run then has asteroids.
            ProgressManager.saveFile.unlockedShoes["game.avatar.moonboot"] = 0;
            PlayerPrefs.SetInt("CURRENTSHOE_", 3);
        });
        Play.Begin();
        Play.Walk(8);
        var rocks = Object.FindObjectsOfType<AsteroidBehaviour>();
        Assert.InRange(rocks.Length, 2, 100);
        // Each asteroid's parent is scaled from .75 to 1.75, the first two differently, and the
        // first turns every frame.
        foreach (var r in rocks) Assert.InRange(r.transform.parent.localScale.x, .75f, 1.75f);
        Assert.NotEqual(rocks[0].transform.parent.localScale, rocks[1].transform.parent.localScale);
        var turn = rocks[0].transform.rotation;
        Play.Frames(1);
        Assert.NotEqual(turn, rocks[0].transform.rotation);
    }

    [Fact] public void SoundAndHaptics() => Sandbox.Run(SoundBody);

    static void SoundBody()
    {
        Play.Start();
        var s = SoundManager.i;
        Play.Wait(2);
        Assert.True(s.menuMusicSource.isPlaying);
        Assert.Equal(1, s.menuMusicSource.volume, 2);
        Play.Begin();
        Play.Wait(2);
        Assert.Equal(0, s.menuMusicSource.volume, 2);
        Assert.Equal(1, s.gameMusicSource.volume, 2);
        Assert.Equal(Game.avatar.soundtrack, s.gameMusicSource.clip);
        Assert.DoesNotContain(s.generatedSources, a => a.isPlaying);
        Play.Touch(1, 1023, 560);
        // A step plays a sound from the generated sources.
        Assert.Contains(s.generatedSources, a => a.isPlaying);
        Play.Burn();
        // The death shakes the device once, for 12.
        Assert.Equal(new long[] { 12 }, Vibration.vibrations);
        Play.Wait(2);
        Assert.Equal(1, s.menuMusicSource.volume, 2);
        Assert.Equal(0, s.gameMusicSource.volume, 2);
        // With haptics off, the next death does not shake.
        Play.Tap("HomeButton");
        Play.Tap("SettingsButton");
        Play.Tap("ToggleHaptics");
        Play.Tap("SettingsBackButton");
        Play.Begin();
        Play.Burn();
        // With haptics off the second burn adds no vibration.
        Assert.Single(Vibration.vibrations);
    }
}
