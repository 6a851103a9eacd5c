/*
 * Builds the larger screens from the shared UI helpers. Each builder makes an inactive Page, adds
 * its manager, fills the manager's fields with labels, pictures and buttons, and returns it for
 * BuildUi to store. Buttons are placed by the static cursor that Place sets and that each Button
 * or Toggle call advances, so the Place calls and the order of the button lines decide where each
 * button lands. Pictures copy a camera's target texture at the moment they are made, so those
 * cameras must be set up before these builders run. Sub-screens such as the missions panel, the
 * language panel and the credits are built inside their parent screen after its own buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The larger screens: death menu (missions panel, offers), settings, share and debug.
public static partial class GameScene
{
    static DeathMenuManager DeathMenu(Component c)
    {
        var d = Page<DeathMenuManager>(c, "DeathMenu");
        d.animator = d.gameObject.AddComponent<Animator>();
        // The replay camera's texture is read once here; a texture assigned to that camera later
        // does not reach this image.
        d.actionReplayImage = Picture(d, "ActionReplay", .15f, .5f, 480, 360, actionReplayCamera);
        d.summaryPanel = Ui<RectTransform>(d, "Summary", .15f, .86f, 560, 260);
        d.meters = Label(d.summaryPanel, "Meters", null, .5f, .8f);
        d.metersTop = Label(d.summaryPanel, "MetersTop", null, .5f, .5f);
        // Anchored at 1.1 of the summary panel's height, so it sits just above the panel.
        d.topScoreText = Label(d.summaryPanel, "NewTopScore", "ui.newtop", .5f, 1.1f).gameObject;
        d.coinCounter = Ui<DeathCoinCounter>(d.summaryPanel, "CoinCounter", .5f, .2f);
        d.coinCounter.text = Label(d.coinCounter, "Coins", null);
        d.mascotte = Mascot(d, "DeathMascot", .5f, .22f);
        // The ribbons' Button calls move the shared cursor; the Place right below resets it, and
        // the layout group positions the ribbons itself.
        d.ctaManager = Offers(d);
        // Six buttons in one row at 8% height: x .15, .29, .43, .57, .71 and .85 in the order
        // written.
        Place(.08f);
        Button(d, "PlayAgainButton", "ui.playagain", d.OnPlayPressed);
        Button(d, "HomeButton", "ui.home", d.OnHomePressed, true);
        d.shareButtonAnimator = Button(d, "ShareButton", "ui.share", d.OnSharePressed).AddComponent<Animator>();
        Button(d, "RankingButton", "ui.ranking", d.OnRankingPressed);
        Button(d, "MissionsButton", "ui.missions", d.OnMissionsPressed);
        d.starterpackButton = Button(d, "StarterPackButton", "ui.starterpack", d.OnRemoveAdsPRessed);
        // Built after the buttons, so the panel is drawn over them and its back button is made
        // after the home button.
        d.missionsPanel = Missions(d);
        d.missionsPanelRT = (RectTransform)d.missionsPanel.transform;
        return d;
    }

    // The missions panel hangs from the top: parked at y 350 it shows the missions above the death menu's
    // buttons, at 0 it covers the screen.
    static MissionMenuManager Missions(DeathMenuManager d)
    {
        // A 1000 by 1080 panel on the death menu, anchored at the top centre.
        var m = Ui<Image>(d, "MissionsPanel", .5f, 1, 1000, 1080).gameObject.AddComponent<MissionMenuManager>();
        var rt = (RectTransform)m.transform;
        rt.pivot = new Vector2(.5f, 1);
        rt.anchoredPosition = new Vector2(0, 350);
        var list = Ui<RectTransform>(m, "MissionList", .5f, .42f, 1000, 330);
        m.levelMissionText = Label(list, "MissionsLevel", null, .5f, 1.15f);
        m.exclamation = Ui<Image>(m, "MissionsDone", .8f, .62f, 60, 60).gameObject;
        m.missionsPanel = list.gameObject;
        m.missionBlocks = new MissionUIBlock[MissionManager.MISSIONCOUNT];
        for (int i = 0; i < MissionManager.MISSIONCOUNT; i++)
        {
            // Rows step down a third of the list's height: the first three blocks sit at .83, .50
            // and .17.
            var b = m.missionBlocks[i] = Ui<MissionUIBlock>(list, "MissionBlock" + (i + 1), .5f, .83f - i * .33f, 1000, 100);
            b.numberText = Label(b, "Number", null, .05f, .5f, 80);
            b.descriptionText = Label(b, "Description", null, .45f, .5f, 650);
            b.progressText = Label(b, "Progress", null, .85f, .5f, 150);
            var check = Ui<Image>(b, "Check", .96f, .5f, 60, 60);
            // Touches pass through the checkmark to what lies under it.
            check.raycastTarget = false;
            b.checkmark = check.gameObject;
        }
        // The reward and final panels take the same anchor and size as the mission list, so all
        // three occupy one rectangle.
        var reward = Ui<RectTransform>(m, "MissionsReward", .5f, .42f, 1000, 330);
        m.rewardPanel = reward.gameObject;
        m.levelRewardText = Label(reward, "RewardText", null, .5f, .75f);
        // x .5 centres this single button; it is parented to the reward panel, so it shows and
        // hides with that panel.
        Place(.3f, .5f);
        Button(reward, "RewardButton", "ui.reward", m.OnRewardButtonPressed);
        m.finalPanel = Ui<RectTransform>(m, "MissionsFinal", .5f, .42f, 1000, 330).gameObject;
        m.levelFinalText = Label(m.finalPanel.transform, "FinalText", "ui.missions.final");
        Place(.12f, .5f);
        // The back button hangs on the whole panel, not on one of the three inner panels.
        m.backButton = Button(m, "MissionsBackButton", "ui.back", d.OnMissionsBackPressed, true);
        return m;
    }

    // The offers: ribbons stacked by the layout group, each a button that CTAMenuManager shows or hides.
    static CTAMenuManager Offers(Component d)
    {
        // Starts inactive; the vertical layout group drives its children's positions, overriding
        // the anchors Button gives them.
        var o = Ui<RectTransform>(d, "Offers", .86f, .6f, 500, 700).gameObject;
        o.SetActive(false);
        o.AddComponent<VerticalLayoutGroup>().spacing = 10;
        var m = o.AddComponent<CTAMenuManager>();
        m.layoutGroup = (RectTransform)o.transform;
        m.freeGiftRibbon = Ribbon(m, "FreeGiftRibbon", "ui.cta.freegift", m.OnFreeGiftPressed);
        // No action, so pressing the locked ribbon triggers nothing from here.
        m.freeGiftLockedRibbon = Ribbon(m, "FreeGiftLockedRibbon", "ui.cta.freegift.locked", null);
        m.freeGiftLockedText = Label(m.freeGiftLockedRibbon, "Countdown", null, .5f, .2f, 240, 40);
        m.winPrizeRibbon = Ribbon(m, "WinPrizeRibbon", "ui.cta.getshoes", m.OnWinPrizePressed);
        // No term, so the ribbon's label text is left to the code.
        m.winPrizeLockedRibbon = Ribbon(m, "WinPrizeLockedRibbon", null, null);
        // This ribbon's only text child is its Label, so the lookup returns it.
        m.winPrizeLockedText = m.winPrizeLockedRibbon.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        m.getCoinsRibbon = Ribbon(m, "GetCoinsRibbon", "ui.cta.getcoins", m.OnWatchAdPressed);
        m.coinDoublerRibbon = Ribbon(m, "CoinDoublerRibbon", "ui.cta.coindoubler", m.OnCoinDoublerPressed);
        m.removeAdsRibbon = Ribbon(m, "RemoveAdsRibbon", "ui.cta.removeads", m.OnRemoveAdsPressed);
        m.rateGameRibbon = Ribbon(m, "RateRibbon", "ui.cta.rate", m.OnRateGamePressed);
        m.followTrippyRibbon = Ribbon(m, "FollowRibbon", "ui.cta.follow", m.OnFollowTrippyPressed);
        return m;
    }

    static GlitchUIElement Ribbon(Component parent, string name, string term, UnityAction action)
    {
        // The glitch element goes on the button's own object.
        return Button(parent, name, term, action).AddComponent<GlitchUIElement>();
    }

    static SettingsScreenManager Settings(Component c)
    {
        var s = Page<SettingsScreenManager>(c, "SettingsMenu");
        // The scroll animates the page's background Image, which Page put on this same object.
        var scroll = s.gameObject.AddComponent<ScrollTexture>();
        scroll.image = s.GetComponent<Image>();
        scroll.copyMaterial = scroll.setAspect = true;
        scroll.speed = new Vector2(.03f, .01f);
        // Six toggles in a row at 75% height, x .15 to .85.
        Place(.75f);
        s.cpuToggle = Toggle(s, "ToggleCpu", "ui.cpu", s.OnCPUTogglePressed);
        s.shadowToggle = Toggle(s, "ToggleShadows", "ui.shadows", s.OnShadowTogglePressed);
        s.musicToggle = Toggle(s, "ToggleMusic", "ui.music", s.OnMuteMusicPressed);
        s.sfxToggle = Toggle(s, "ToggleSfx", "ui.sfx", s.OnMuteSFXPressed);
        s.remindersToggle = Toggle(s, "ToggleReminders", "ui.reminders", s.OnRemindersPressed);
        s.hapticsToggle = Toggle(s, "ToggleHaptics", "ui.haptics", s.OnHapticsPressed);
        // Six more at 55%; privacy and restore are built as toggles.
        Place(.55f);
        Button(s, "LanguageButton", "ui.language", s.OnLanguagePressed);
        Button(s, "CreditsButton", "ui.credits", s.OnCreditsPressed);
        s.privacyButton = Toggle(s, "PrivacyButton", "ui.privacy", s.OnPrivacyPressed);
        s.restoreIapButton = Toggle(s, "RestoreButton", "ui.restore", s.OnRestorePurchasesPressed);
        Button(s, "FlipButton", "ui.flip", s.OnFlipOrientationPressed);
        Button(s, "ResetDefaultsButton", "ui.defaults", s.OnResetToDefaultsPressed);
        // Two buttons at x .3 and .5.
        Place(.35f, .3f, .2f);
        Button(s, "ResetProgressButton", "ui.resetprogress", s.OnResetProgress);
        Button(s, "TutorialButton", "ui.tutorial", s.OnTutorialPressed);
        // A single back button near the top left corner.
        Place(.93f, .07f);
        Button(s, "SettingsBackButton", "ui.back", s.OnBackPressed, true);
        // The sub-screens lie over the settings, their back buttons after the settings' own.
        var lang = s.languageScreen = Page<GlitchUIElement>(s, "LanguagePanel");
        var setup = Ui<LanguagePanelSetup>(lang, "Languages", .5f, .5f, 1000, 200);
        // Positions inside the 1000-wide Languages strip: English at x .3, French at .7.
        Place(.5f, .3f, .4f);
        // The toggle gets no action; the language code rides on its LanguagePanelButton.
        Toggle(setup, "LanguageEnglish", "ui.english", null).gameObject.AddComponent<LanguagePanelButton>().languageCode = "en";
        Toggle(setup, "LanguageFrench", "ui.french", null).gameObject.AddComponent<LanguagePanelButton>().languageCode = "fr";
        Place(.93f, .07f);
        Button(lang, "LanguageBackButton", "ui.back", s.OnLanguageBackPressed, true);
        s.creditScreen = Credits(s, "Credits", "ui.credits.en");
        s.creditScreenNONENGLISH = Credits(s, "CreditsOther", "ui.credits.other");
        return s;
    }

    static GlitchUIElement Credits(SettingsScreenManager s, string name, string term)
    {
        var g = Page<GlitchUIElement>(s, name);
        var scroll = Ui<ScrollRect>(g, "CreditsScroll", .5f, .5f, 1200, 700);
        // The text is 1400 high in a 700-high view, so it can scroll; its rect becomes the
        // ScrollRect's content.
        scroll.content = Label(scroll, "CreditsText", term, .5f, .5f, 1200, 1400).rectTransform;
        Place(.93f, .07f);
        Button(g, "CreditsBackButton", "ui.back", s.OnCreditsBackPressed, true);
        return g;
    }

    static ShareMenuManager Share(Component c)
    {
        var s = Page<ShareMenuManager>(c, "ShareMenu");
        s.animator = s.gameObject.AddComponent<Animator>();
        // The photo's texture is read once from the PNG camera.
        s.photoTexture = Picture(s, "SharePhoto", .35f, .55f, 800, 450, actionReplayPngCamera);
        s.actionReplayPNGMascotte = Mascot(s, "ShareMascot", .35f, .2f);
        // A canvas of its own, drawn by the replay GIF camera, not a child of this menu.
        s.actionReplayGIFMascotte = GifCanvas();
        s.actionReplayRecorder = actionReplayGifRecorder;
        s.previewRecorder = previewGifRecorder;
        // dx 0 with y set by hand between calls stacks three buttons in a column at x .8: photo at
        // .7, GIF at .5, reset at .3.
        Place(.7f, .8f, 0);
        Button(s, "PhotoShareButton", "ui.photo", s.OnPhotoSharePressed);
        _y = .5f;
        var gif = Button(s, "GifShareButton", "ui.gif", s.OnGifSharePressed);
        s.gifButton = gif.AddComponent<CanvasGroup>();
        s.gifButtonLockImage = Ui<Image>(gif.transform, "GifLock", .9f, .9f, 50, 50);
        // The lock sits on the GIF button's corner without taking its touches.
        s.gifButtonLockImage.raycastTarget = false;
        _y = .3f;
        s.gifResetButton = Button(s, "GifResetButton", "ui.gif.again", s.OnGifResetPressed);
        s.gifProgressParent = Ui<RectTransform>(s, "GifProgress", .8f, .4f, 300, 30);
        // Fills the 300 by 30 bar parent.
        s.gifProgress = Full<Image>(s.gifProgressParent, "GifProgressBar");
        s.gifProgress.raycastTarget = false;
        Place(.93f, .07f);
        Button(s, "ShareBackButton", "ui.back", s.OnBackPressed, true);
        return s;
    }

    // Active at load: its Start shows and hides it.
    static DebugScreenManager DebugMenu(Component c)
    {
        var d = Page<DebugScreenManager>(c, "DebugMenu");
        d.gameObject.SetActive(true);
        var buttons = new (string, UnityAction)[]
        {
            ("KillFire", d.OnKillFirePressed), ("UnlockAll", d.OnUnlockAllPressed), ("FinishTutorial", d.OnFinishTutorialPressed),
            ("ResetPrefs", d.OnResetPrefsPressed), ("ResetMissions", d.OnResetMissions), ("AddCoins", d.OnAddCoinsPressed),
            ("Tomorrow", d.OnMakeItTomorrow), ("FinishMissions", d.OnFinishMissionsPressed), ("Notification", d.OnNotificationTest),
            ("AdTest", d.OnAdTest), ("ResetUnlocks", d.OnResetUnlocksPressed), ("DisablePause", d.OndisablePause),
            ("RatePrompt", d.OnRatePrompt), ("Punchcard", d.OnShowPunchcard), ("Add10Plays", d.OnAdd10Plays), ("AltGyro", d.OnToggleAltGyro)
        };
        for (int i = 0; i < buttons.Length; i++)
        {
            // Every sixth button starts a row 18% lower; i / 6 is integer division, so the 16
            // buttons fall into rows at .75, .57 and .39 holding six, six and four.
            if (i % 6 == 0)
            {
                Place(.75f - i / 6 * .18f);
            }
            // Name and term come from one entry: "AddCoins" gives DebugAddCoins and
            // debug.addcoins.
            Button(d, "Debug" + buttons[i].Item1, "debug." + buttons[i].Item1.ToLower(), buttons[i].Item2);
        }
        var slider = d.gyroElerpSlider = Ui<Slider>(d, "GyroSlider", .5f, .2f, 600, 60);
        slider.maxValue = 30;
        // The new value is not passed on to the handler.
        slider.onValueChanged.AddListener(v => d.OnGyroELerpSliderChanged());
        // Placed to the slider's right at 1.2 of its width; the ValueText tag must be defined in
        // the project, since Unity throws when an undefined tag is assigned.
        Label(slider, "ValueText", null, 1.2f, .5f, 100).gameObject.tag = "ValueText";
        Place(.93f, .07f);
        Button(d, "DebugCloseButton", "ui.close", d.OnClosePressed, true);
        return d;
    }
}
