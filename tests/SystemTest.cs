/*
 * Covers settings, ads, cloud saves, leaderboards, analytics, consent, the back key, the debug
 * menu, layout and the package check, each body in a fresh Sandbox.Run context. Some facts run two
 * or three bodies in turn, and CloudSaveAndSignIn passes the profile folder returned by the first
 * to the second so that a restart reads the saved data. Helpers read state back: Mixer from the
 * sound mixer, Shown and Stamps from prefs and the punchcard, Decode and Kept from cloud strings
 * and files. Bodies set Engine fields such as platform, identifier or device model, or the
 * culture, before Play.Start so the game starts under them.
 */
using System.Globalization;
using System.Linq;
using Prime31;
using CloudOnce;
using CloudOnce.Internal.Utils;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using Object = UnityEngine.Object;

// Settings, services and the device.
public class SystemTest
{
    /// <summary>
    /// Reads an exposed parameter of the sound manager's mixer. GetFloat's success flag is ignored,
    /// so the asserts depend on the parameter existing; muted reads -80 and full volume 0.
    /// </summary>
    static float Mixer(string name)
    {
        SoundManager.i.mixer.GetFloat(name, out float v);
        return v;
    }

    [Fact]
    public void Settings()
    {
        // Each body gets its own context and new profile, so RestoreOnApple starts on default
        // settings.
        Sandbox.Run(SettingsBody);
        Sandbox.Run(RestoreOnApple);
    }

    static void SettingsBody()
    {
        Play.Start(true, () => ProgressManager.saveFile.coins = 100);
        Play.Tap("SettingsButton");
        Assert.True(Play.Showing("SettingsMenu"));
        // The seven taps pair in order with the seven pref keys checked below, each of which must
        // then be 1; the effects show as 30 fps, no shadows, both channels at -80 and landscape
        // right.
        foreach (var t in new[] { "ToggleCpu", "ToggleShadows", "ToggleMusic", "ToggleSfx", "ToggleReminders", "ToggleHaptics", "FlipButton" }) Play.Tap(t);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.Disable, QualitySettings.shadows);
        Assert.Equal(-80, Mixer("MusicVolume"));
        Assert.Equal(-80, Mixer("SFXVolume"));
        Assert.Equal(ScreenOrientation.LandscapeRight, Screen.orientation);
        foreach (var k in new[] { "CPU", "SHADOWS", "MUTEMUSIC", "MUTESFX", "REMINDERS", "VIBRATIONS", "ORIENTATION" }) Assert.Equal(1, PlayerPrefs.GetInt("SETTINGS_" + k));
        // Reset goes back to 60 fps, all shadows, music at 0, landscape left and the CPU toggle
        // off.
        Play.Tap("ResetDefaultsButton");
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(ShadowQuality.All, QualitySettings.shadows);
        Assert.Equal(0, Mixer("MusicVolume"));
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.False(UiManager.i.settingsMenu.cpuToggle.toggleState);
        // French, then the credits for languages other than English.
        Play.Tap("LanguageButton");
        Play.Tap("LanguageFrench");
        Assert.False(Play.Showing("SettingsMenu"));
        // Choosing French closes the settings menu, and the settings button's label reads in
        // French.
        Assert.Equal("Réglages", Play.Text("SettingsButton/Label"));
        Play.Tap("SettingsButton");
        Play.Tap("CreditsButton");
        Assert.True(Play.Showing("CreditsOther"));
        Play.Tap("CreditsBackButton");
        // No privacy button where the GDPR does not apply; restoring purchases is for Apple platforms.
        Assert.Null(GameObject.Find("PrivacyButton"));
        // Under the default platform, restore logs its not-supported failure message.
        Play.Tap("RestoreButton");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Play.Log.ToString());
        // Reset progress asks first.
        Play.Tap("ResetProgressButton");
        // Declining keeps the 100 coins; confirming zeroes them while the tutorial stays marked
        // finished.
        Play.Tap("ResetNoButton");
        Play.Wait(.5f);
        Assert.Equal(100, ProgressManager.GetCoins());
        Play.Tap("ResetProgressButton");
        Play.Tap("ResetYesButton");
        Assert.Equal(0, ProgressManager.GetCoins());
        Assert.True(ProgressManager.saveFile.finishedTutorial);
    }

    static void RestoreOnApple()
    {
        // The platform must be set before start for the restore path to take the Apple branch.
        Engine.platform = RuntimePlatform.IPhonePlayer;
        Play.Start();
        Play.Tap("SettingsButton");
        Play.Tap("RestoreButton");
        Assert.Contains("[Purchasing] restore: nothing to restore", Play.Log.ToString());
    }

    [Fact] public void Ads() => Sandbox.Run(AdsBody);

    /// <summary>
    /// Number of interstitials recorded in PlayerPrefs.
    /// </summary>
    static int Shown => PlayerPrefs.GetInt("SETTINGS_INTERSTITIALSSHOWN");

    /// <summary>
    /// Number of stamp objects that are active on the punchcard popup.
    /// </summary>
    static int Stamps => UiManager.i.interstitialPunchcardPopup.stamps.Count(s => s.activeSelf);

    static void AdsBody()
    {
        Play.Start();
        // A new player gets no interstitial going home after a death (the timing rules).
        Play.Begin();
        Play.Burn();
        Play.Tap("HomeButton");
        Play.Wait(2);
        // Going home after the first death leaves the count at 0.
        Assert.Equal(0, Shown);
        // The ad test goes past the timers: the news creative first, then an interstitial, which mutes the
        // sound while it plays. After each one the punchcard gets a stamp.
        Play.Tap("DebugButton");
        // Engine.Tap returns whether the tap was delivered; the body asserts it so that a missing
        // debug button fails here.
        Assert.True(Engine.Tap("DebugAdTest"));
        Assert.Contains("[BelvevikNews] creative shown", Play.Log.ToString());
        // Music is muted right after the creative and back to 0 one frame later.
        Assert.Equal(-80, Mixer("MusicVolume"));
        Play.Frames(1);
        Assert.Equal(0, Mixer("MusicVolume"));
        Assert.True(Play.Showing("PunchcardPopup"));
        int n = Stamps;
        Play.Tap("PunchcardSkipButton");
        Play.Wait(.5f);
        // Five frames after the second ad test, music is muted again; after 1.5 seconds it is
        // restored, the forced-interstitial event is sent, the count reads 2 and the card has one
        // more stamp.
        Play.Tap("DebugAdTest");
        Play.Frames(5);
        Assert.Equal(-80, Mixer("MusicVolume"));
        Play.Wait(1.5f);
        Assert.Equal(0, Mixer("MusicVolume"));
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "ForcedInterstitialAd.Shown");
        Assert.Equal(2, Shown);
        Assert.Equal(n + 1, Stamps);
        // The fifth stamp gives a gift.
        while (Stamps < 5)
        {
            // Each pass skips the popup, reopens the debug menu if it closed and adds a stamp. The
            // loop ends only once Stamps reaches five.
            Play.Tap("PunchcardSkipButton");
            Play.Wait(.5f);
            if (!Play.Showing("DebugMenu")) Play.Tap("DebugButton");
            Play.Tap("DebugPunchcard");
        }
        // Skipping the full card opens the gift menu; three kicks and play close it.
        Play.Tap("PunchcardSkipButton");
        Assert.True(Play.Showing("GiftMenu"));
        Play.Wait(.5f);
        for (int i = 0; i < 3; i++) Play.Tap("GiftKickButton");
        Play.Tap("GiftPlayButton");
        // Ten quick taps open the ad test suite; more games.
        for (int i = 0; i < 10; i++) Play.Tap("AdTestSuiteButton");
        Assert.Contains("[Heyzap] mediation test suite shown", Play.Log.ToString());
        Play.Tap("MoreGamesButton");
        Assert.Contains("[BelvevikNews] more games shown", Play.Log.ToString());
        // No ads once the coin doubler is owned.
        Play.Tap("DebugButton");
        // With everything unlocked, the coin doubler included, another ad test leaves the count
        // unchanged.
        Play.Tap("DebugUnlockAll");
        n = Shown;
        Play.Tap("DebugAdTest");
        Play.Wait(1.5f);
        Assert.Equal(n, Shown);
    }

    [Fact]
    public void CloudSaveAndSignIn()
    {
        // The inner Run executes first and returns its profile folder, so CloudAgain restarts on
        // the same data; CloudOnAndroid gets a new folder.
        Sandbox.Run(CloudAgain, Sandbox.Run(CloudFirst));
        Sandbox.Run(CloudOnAndroid);
    }

    /// <summary>
    /// Cloud profile strings are Base64 of the save file's JSON; Decode reverses both steps.
    /// </summary>
    static SaveFile Decode(string value) => JsonUtility.FromJson<SaveFile>(value.FromBase64StringToString());

    /// <summary>
    /// Path of the profile copy the cloud layer keeps on disk.
    /// </summary>
    static string CloudCopy => Application.persistentDataPath + "/CloudOnceCloud/PlayerProfile";

    static void CloudFirst()
    {
        Play.Start();
        // Under the default platform the player is signed in at start.
        Assert.True(Cloud.IsSignedIn);
        Play.Tap("DebugButton");
        Play.Tap("DebugAddCoins");
        // Adding one coin updates the cloud profile at once, and the file copy holds the same
        // string.
        Assert.Equal(1, Decode(CloudVariables.PlayerProfile).coins);
        Assert.Equal(CloudVariables.PlayerProfile, System.IO.File.ReadAllText(CloudCopy));
        // Another device saves a profile with a better distance and fewer coins.
        var other = Decode(CloudVariables.PlayerProfile);
        other.bestDistance = 500;
        other.coins = 0;
        // The edited profile is written back in the same encoding, JSON then Base64, so the next
        // start can read it.
        System.IO.File.WriteAllText(CloudCopy, JsonUtility.ToJson(other).ToBase64String());
    }

    static void CloudAgain()
    {
        Play.Start();
        // After the restart both fields come from the file: distance 500 and coins 0.
        Assert.Equal(500, ProgressManager.GetBestDistance());
        Assert.Equal(0, ProgressManager.GetCoins());
        // Logout signs out, resets the distance, deletes the file copy and sets the auto-login
        // pref to 0.
        ProgressManager.LogoutAndDeleteProgress();
        Assert.False(Cloud.IsSignedIn);
        Assert.Equal(0, ProgressManager.GetBestDistance());
        Assert.False(System.IO.File.Exists(CloudCopy));
        Assert.Equal(0, PlayerPrefs.GetInt("Belvevik.AutoLogin"));
    }

    static void CloudOnAndroid()
    {
        // On Android no sign-in happens at start; three seconds after a death the sign-in popup
        // shows, and accepting it signs in and records that the prompt was shown.
        Engine.platform = RuntimePlatform.Android;
        Play.Start();
        Assert.False(Cloud.IsSignedIn);
        Play.Begin();
        Play.Burn();
        Play.Wait(3);
        Assert.True(Play.Showing("SignInPopup"));
        Play.Tap("SignInYesButton");
        Assert.True(Cloud.IsSignedIn);
        Assert.True(ProgressManager.DidPromptForLogin);
    }

    [Fact] public void LeaderboardAndAchievements() => Sandbox.Run(LeaderboardBody);

    static string Kept(string file) => System.IO.File.ReadAllText(Application.persistentDataPath + "/CloudOnceCloud/" + file);

    static void LeaderboardBody()
    {
        // No automatic sign-in on Android: the achievements button signs in first.
        Engine.platform = RuntimePlatform.Android;
        Play.Start();
        // Tapping achievements while signed out signs in first and then logs the overlay.
        Play.Tap("AchievementsButton");
        Assert.True(Cloud.IsSignedIn);
        Assert.Contains("[CloudOnce] achievements overlay:", Play.Log.ToString());
        Play.Begin();
        // One cockroach, one poop and a two-unit walk; m is the run's distance rounded to whole
        // meters.
        Play.StepOn(o => o.GetComponent<CockroachBehavior>() != null);
        Play.StepOn(o => o.GetComponent<PoopBehavior>() != null);
        Play.Walk(2);
        int m = Mathf.RoundToInt(GameManager.i.GetDistanceWalkedThisRun());
        Play.Burn();
        // The leaderboard stores m with one decimal. The achievement values are percentages:
        // DISTANCE200 is m / 200 × 100, so 37 m gives 18.5, and COCKROACH100 at 1.0 is one of 100.
        Assert.Contains("\"DISTANCE\":" + m + ".0", Kept("leaderboards.json"));
        foreach (var a in new[] { "COCKROACH100\":1.0", "POOP100\":2.0", "DISTANCE50\":100.0", $"DISTANCE200\":{m / 2f:0.0}" })
            Assert.Contains(a, Kept("achievements.json"));
        Play.Tap("RankingButton");
        // The ranking button logs the distance board's best score, m.
        Assert.Contains("[CloudOnce]   DISTANCE best " + m, Play.Log.ToString());
        Play.Tap("HomeButton");
        Play.Tap("DebugButton");
        // After unlock all, SHOES10 at 60.0 and SKINS10 at 80.0 mean 6 and 8 of 10.
        Play.Tap("DebugUnlockAll");
        Assert.Contains("SHOES10\":60.0", Kept("achievements.json"));
        Assert.Contains("SKINS10\":80.0", Kept("achievements.json"));
    }

    [Fact] public void Analytics() => Sandbox.Run(AnalyticsBody);

    static void AnalyticsBody()
    {
        // The culture uses comma decimals; Sandbox.Run's finally puts the previous culture back.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Play.Start();
        Play.Begin();
        Play.Burn();
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "level_start");
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "level_complete" && e.Value.ContainsKey("Distance"));
        // Before consent the Flurry list stays empty while the other analytics get events.
        Assert.Empty(FlurryAnalytics.events);
        // Once the player consents, Flurry gets the events too.
        Play.Tap("GdprAcceptButton");
        Play.Tap("HomeButton");
        Play.Tap("LeaderboardButton");
        // After consent Flurry receives exactly these two events in this order, and the last
        // analytics event is the leaderboard click.
        Assert.Equal(new[] { "session started", "LeaderboardClicked" }, FlurryAnalytics.events);
        Assert.Equal("LeaderboardClicked", AnalyticsEvent.sent.Last().Key);
    }

    [Fact] public void Consent() => Sandbox.Run(ConsentBody);

    static void ConsentBody()
    {
        // Under this culture the consent screen shows after a second, and ads wait for an answer.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        Play.Start();
        Play.Wait(1);
        Assert.True(Play.Showing("GdprConsentScreen"));
        Assert.False(AdManager.i.IsInitialized);
        // One frame after declining, ads initialize with consent False and no tracking True, while
        // analytics stays uninitialized.
        Play.Tap("GdprDeclineButton");
        Play.Frames(1);
        Assert.True(AdManager.i.IsInitialized);
        Assert.Contains("[Heyzap] GDPR consent False", Play.Log.ToString());
        Assert.Contains("no tracking True", Play.Log.ToString());
        Assert.False(AnalyticsManager.i.IsInitialized);
        // The privacy button asks again.
        Play.Tap("SettingsButton");
        // Here the privacy button exists and reopens the consent screen; accepting allows
        // tracking.
        Play.Tap("PrivacyButton");
        Assert.True(Play.Showing("GdprConsentScreen"));
        Play.Tap("GdprAcceptButton");
        Assert.True(Belvevik.Gdpr.Gdpr.IsTrackingAllowed);
    }

    [Fact] public void BackAndQuit() => Sandbox.Run(BackBody);

    static void BackBody()
    {
        Play.Start();
        Play.Tap("SettingsButton");
        Play.Tap("CreditsButton");
        // Escape closes the credits back to settings, then closes settings without opening the
        // quit popup.
        Play.Key(KeyCode.Escape);
        Assert.False(Play.Showing("Credits"));
        Assert.True(Play.Showing("SettingsMenu"));
        Play.Key(KeyCode.Escape);
        Assert.False(Play.Showing("SettingsMenu"));
        Assert.False(Play.Showing("QuitPopup"));
        // On the start menu Escape asks to quit; in the popup it cancels.
        Play.Key(KeyCode.Escape);
        // The second Escape cancels the popup, and half a second later no quit has been requested.
        Assert.True(Play.Showing("QuitPopup"));
        Play.Key(KeyCode.Escape);
        Play.Wait(.5f);
        Assert.False(Play.Showing("QuitPopup"));
        Assert.False(Engine.quitRequested);
        // Escape reopens the popup, and yes requests the quit.
        Play.Key(KeyCode.Escape);
        Play.Tap("QuitYesButton");
        Assert.True(Engine.quitRequested);
    }

    // The debug buttons that no other test takes on its way.
    [Fact] public void DebugMenu() => Sandbox.Run(DebugBody);

    static void DebugBody()
    {
        // Starts with false as Play.Start's first argument and 10 coins in the save.
        Play.Start(false, () => ProgressManager.saveFile.coins = 10);
        Play.Tap("DebugButton");
        Assert.True(Play.Showing("DebugMenu"));
        // The debug notification is pending with id 9.
        Play.Tap("DebugNotification");
        Assert.Single(LocalNotification.pending, n => n.id == 9);
        // Ten plays are added, and resetting prefs then removes the games-played key.
        Play.Tap("DebugAdd10Plays");
        Assert.Equal(10, ProgressManager.GetGamesPlayed());
        Play.Tap("DebugResetPrefs");
        Assert.False(PlayerPrefs.HasKey("SETTINGS_GAMESPLAYED"));
        Play.Tap("DebugResetMissions");
        Assert.Equal(0, ProgressManager.GetMissionProgress(1));
        Play.Tap("DebugAltGyro");
        Assert.True(SmoofGyroManager.i.toggleEulerZandRelative);
        // Resetting unlocks takes the 10 coins back to 0.
        Play.Tap("DebugResetUnlocks");
        Assert.Equal(0, ProgressManager.GetCoins());
        // The rate prompt shows two seconds after its debug button; no closes it.
        Play.Tap("DebugRatePrompt");
        Play.Wait(2);
        Assert.True(Play.Showing("RatePopup"));
        Play.Tap("RateNoButton");
        Play.Wait(.5f);
        // Finishing the tutorial sets the save flag and reaches the Base64 cloud profile as JSON.
        Play.Tap("DebugFinishTutorial");
        Assert.True(ProgressManager.saveFile.finishedTutorial);
        Assert.Contains("\"finishedTutorial\":true", CloudVariables.PlayerProfile.FromBase64StringToString());
        // After both taps and closing the menu, the fire object is inactive and pausing a run
        // shows no pause screen.
        Play.Tap("DebugKillFire");
        Play.Tap("DebugDisablePause");
        Play.Tap("DebugCloseButton");
        Assert.False(Play.Showing("DebugMenu"));
        Assert.False(FireManager.i.gameObject.activeSelf);
        Play.Begin();
        Engine.SetPaused(true);
        Play.Frames(1);
        Assert.False(Play.Showing("PauseScreen"));
    }

    [Fact]
    public void VisualHelpers()
    {
        Sandbox.Run(Visuals);
        Sandbox.Run(RoundedPhone);
        Sandbox.Run(NotchPhone);
    }

    static void Visuals()
    {
        int today = new System.TimeSpan(System.DateTime.Now.Ticks).Days;
        // The space shoe, its secret skins all won: the day's reward is a gift.
        Play.Start(true, () =>
        {
            var save = ProgressManager.saveFile;
            // The chained assignment stores 0 under the moon boot key and both of its skin keys;
            // the last day played is yesterday and the current-shoe pref is 3.
            save.unlockedShoes["game.avatar.moonboot"] = save.unlockedSkins["game.skin.moonboot.silver"] = save.unlockedSkins["game.skin.moonboot.gold"] = 0;
            save.dailyRewardLastDayPlayed = today - 1;
            PlayerPrefs.SetInt("CURRENTSHOE_", 3);
        });
        // The camera's post-processing profile and shader effect come from the current shoe.
        var cam = CameraManager.i.cam;
        var shoe = ProgressManager.GetShoe();
        Assert.Equal(shoe.postProcessing, cam.GetComponent<UnityEngine.PostProcessing.PostProcessingBehaviour>().profile);
        Assert.True(cam.GetComponent<PostProcessCameraShader>().enabled);
        Assert.Equal(shoe.postProcessingMaterial, cam.GetComponent<PostProcessCameraShader>().effect);
        Assert.Equal("Font Default", Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == "Title").fontSharedMaterial.name);
        // The gift's collect button goes down while held and acts when let go.
        for (int i = 0; i < 3; i++) Play.Tap("GiftKickButton");
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right. The midpoint of
        // c[0] and c[2] is the centre, so corners (100,200) and (300,260) give (200,230).
        var b = Object.FindObjectOfType<CustomPlayButton>();
        var c = new Vector3[4];
        ((RectTransform)b.transform).GetWorldCorners(c);
        Play.Touch(0, (c[0].x + c[2].x) / 2, (c[0].y + c[2].y) / 2);
        // Held for six frames, the middle image shrinks below -10 in height and the menu stays
        // open; lifting closes it.
        Play.Frames(6);
        Assert.True(b.middle.rectTransform.sizeDelta.y < -10);
        Assert.True(Play.Showing("GiftMenu"));
        Play.Lift(0);
        Assert.False(Play.Showing("GiftMenu"));
        // The gift spinner's rotate-around step: a quarter turn.
        var spin = Object.FindObjectOfType<RotateAroundHack>();
        // A single rotate step turns the spinner 90 degrees, to within one degree.
        var r = spin.transform.rotation;
        spin.DoRotateStep();
        Assert.Equal(90, Quaternion.Angle(r, spin.transform.rotation), 1);
        // The title slides out to the left and back.
        var title = Object.FindObjectOfType<GlitchUIElementInOut>().transform;
        // The title goes more than 1000 units left within half a second, and then returns to its
        // start, to within one unit.
        float x = title.localPosition.x;
        title.GetComponent<GlitchUIElementInOut>().Animate(GlitchUIElementInOut.InOutType.HideToLeft);
        Play.Wait(.5f);
        Assert.True(title.localPosition.x < x - 1000);
        title.GetComponent<GlitchUIElementInOut>().Animate(GlitchUIElementInOut.InOutType.AppearFromLeft);
        Play.Wait(.5f);
        Assert.Equal(x, title.localPosition.x, 1);
        // The settings' background scrolls.
        Play.Tap("SettingsButton");
        // The material's texture offset changes within half a second while the settings menu is
        // open.
        var m = UiManager.i.settingsMenu.GetComponent<UnityEngine.UI.Image>().material;
        var o = m.GetTextureOffset("_MainTex");
        Play.Wait(.5f);
        Assert.NotEqual(o, m.GetTextureOffset("_MainTex"));
    }

    /// <summary>
    /// Horizontal anchored position of the settings button, which moves with the device model.
    /// </summary>
    static float SettingsX => ((RectTransform)GameObject.Find("SettingsButton").transform).anchoredPosition.x;

    static void RoundedPhone()
    {
        // The model is set before start; this one places the button at 20 and the other model at
        // 40.
        Engine.deviceModel = "Pixel 3";
        Play.Start();
        Assert.Equal(20, SettingsX);
    }

    static void NotchPhone()
    {
        Engine.deviceModel = "iPhone10,3";
        Play.Start();
        Assert.Equal(40, SettingsX);
    }

    [Fact] public void PackageCheck() => Sandbox.Run(PackageBody);

    static void PackageBody()
    {
        // Italian culture, Android and a different identifier. No quit is requested after one
        // second.
        CultureInfo.CurrentCulture = new CultureInfo("it-IT");
        Engine.platform = RuntimePlatform.Android;
        Engine.identifier = "com.example.copy";
        Play.Start();
        Play.Wait(1);
        Assert.False(Engine.quitRequested);
        // One frame after consent is accepted, a quit is requested and both analytics lists record
        // the failed check with the package name.
        Play.Tap("GdprAcceptButton");
        Play.Frames(1);
        Assert.True(Engine.quitRequested);
        Assert.Contains(AnalyticsEvent.sent, e => e.Key == "PackageNameCheckFailed" && (string)e.Value["PackageName"] == "com.example.copy");
        Assert.Contains("PackageNameCheckFailed PackageName=com.example.copy", FlurryAnalytics.events);
    }
}
