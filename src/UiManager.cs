/*
 * Start waits for the cloud profile, resets the game and opens the start menu. The public methods
 * then move between play and menus; Start, StartPlaying, GoHome and StartTutorial(false) reset
 * through ResetGame. PlayerDied starts a delayed death sequence whose handle is kept in _death, so
 * ResetGame can cancel it. Update adds frame time to ProgressManager's totals only while Running
 * is true.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the flow between the screens: start menu, run, death (continue screen, then the death menu),
/// home, shop, tutorial, pause, rating; and keeps the play time since the last ad.
/// </summary>
public class UiManager : MonoSingleton<UiManager>
{
    /// <summary>
    /// DidRateGame and DidShowRatePopup only check whether these PlayerPrefs keys exist; the stored
    /// value 1 is never read.
    /// </summary>
    const string RATEDKEY = "UI_GAMERATED";
    const string RATEPOPUPKEY = "UI_RATEPOPUPSHOWN";

    public InGameUIManager ingameUI;
    public StartMenuManager startMenu;
    public PauseScreenManager pauseScreen;
    public SettingsScreenManager settingsMenu;
    public ShopMenuManager shopMenu;
    public DebugScreenManager debugMenu;
    public DeathMenuManager deathMenu;
    public GiftMenuManager giftMenu;
    public UnlockMenuManager unlockMenu;
    public ShareMenuManager shareMenu;
    public CoinDoublerPopup coindoublerPopup;
    public InterstitialPunchcardManager interstitialPunchcardPopup;
    public GlitchUIElement tutorialMenu;
    public PopupUIManager confirmQuitPopup;
    public PopupUIManager confirmResetPopup;
    public PopupUIManager gpgsPopup;
    public PopupUIManager ratePopup;

    public Camera giftCamera;
    public Camera shopSpaceCamera;
    public Camera previewPngCamera;
    public Camera previewGifCamera;
    public Camera actionReplayGifCamera;
    public Camera actionReplayPngCamera;

    /// <summary>
    /// When false, going to the background during a run does not open the pause screen.
    /// </summary>
    public bool allowPause = true;
    // The store page is this followed by the app's identifier.
    public string rateUrl = "https://play.google.com/store/apps/details?id=";

    /// <summary>
    /// Handle of the pending DeathCoroutine; ResetGame stops it so no death screen appears over a
    /// reset game.
    /// </summary>
    Coroutine _death;

    public bool DidRateGame => PlayerPrefs.HasKey(RATEDKEY);
    public bool DidShowRatePopup => PlayerPrefs.HasKey(RATEPOPUPKEY);

    IEnumerator Start()
    {
        settingsMenu.ApplySettings();
        interstitialPunchcardPopup.Init();
        // The run and the daily reward need the profile that the cloud load may still replace.
        yield return new WaitUntil(() => ProgressManager.IsCloudReady);
        yield return null;
        ResetGame();
        startMenu.Show();
        SoundManager.i.GoToMenuMusic();
    }

    void Update()
    {
        if (!Running()) return;
        // Both totals grow by Time.deltaTime, which is scaled, so no time is added while
        // Time.timeScale is 0.
        ProgressManager.SetCummulativeTimeSinceLastAd(GetCummulativeTimeSinceAd() + Time.deltaTime);
        ProgressManager.SetCummulativeTimeSinceStart(ProgressManager.GetCummulativeTimeSinceStart() + Time.deltaTime);
    }

    void OnApplicationPause(bool paused)
    {
        // Only the move to the background (paused true) can open the pause screen; coming back
        // does nothing here.
        if (paused && allowPause && Running() && !pauseScreen.isShowing)
            pauseScreen.Show();
    }

    // A run is under way once the first foot is down, until death.
    bool Running()
    {
        var s = GameManager.i.state;
        return s != GameManager.States.Disabled && s != GameManager.States.WaitForFirstTouches;
    }

    public float GetCummulativeTimeSinceAd()
    {
        return ProgressManager.GetCummulativeTimeSinceLastAd();
    }

    public void ResetCummulativeTimeSinceAd()
    {
        ProgressManager.SetCummulativeTimeSinceLastAd(0);
    }

    public bool ShouldAllowGameInput()
    {
        // startMenu, ingameUI and tutorialMenu are not in the list, so they never block input; a
        // null entry counts as not showing.
        return !Any(pauseScreen, settingsMenu, shopMenu, debugMenu, deathMenu, giftMenu,
            unlockMenu, shareMenu, coindoublerPopup, interstitialPunchcardPopup, confirmQuitPopup, confirmResetPopup, gpgsPopup,
            ratePopup, WipeMenuManager.i.continueScreen);
    }

    static bool Any(params GlitchUIElement[] screens)
    {
        foreach (var s in screens)
            if (s != null && s.isShowing) return true;
        return false;
    }

    static void HideAll(params GlitchUIElement[] screens)
    {
        foreach (var s in screens)
            if (s != null && s.isShowing) s.Hide();
    }

    static string Level()
    {
        return MissionManager.i.GetCurrentLevel().ToString();
    }

    void ResetGame()
    {
        // The waiting death sequence is stopped first so it cannot show a death screen over the
        // reset game.
        if (_death != null) StopCoroutine(_death);
        GameManager.i.ResetGameState();
        ObstacleMaterialManager.i.Reset();
    }

    /// <summary>
    /// The first foot went down: the run starts, or a continued run goes on.
    /// </summary>
    public void StartPlayingFromStartMenu()
    {
        HideAll(startMenu);
        // The tutorial starts on every start until finishedTutorial is saved. StartTutorial(true)
        // shows the in-game UI itself, so the else branch covers only normal runs.
        if (!ProgressManager.saveFile.finishedTutorial && !TutorialManager.i.isActive)
            StartTutorial(true);
        else if (!ingameUI.isShowing)
            ingameUI.ShowHideAnimated(true);
        SoundManager.i.GoToGameMusic();
        // A continued run stops here, so it keeps its obstacles and counts no new game or level
        // start.
        if (GameManager.i.isContinuing) return;
        WipeMenuManager.i.continueScreen.showedContinueOnLastRun = false;
        ObstacleManager.i.Reset();
        ProgressManager.IncreaseGamesPlayed();
        AnalyticsManager.i.LevelStarted(Level());
    }

    /// <summary>
    /// firstRun: the run is already under way (its first step); otherwise the game is reset for it.
    /// </summary>
    public void StartTutorial(bool firstRun)
    {
        // With firstRun false, a tutorial in progress is stopped first; this restores settings and
        // frees the feet before the tutorial starts over.
        if (!firstRun)
        {
            if (TutorialManager.i.isActive) TutorialManager.i.StopTutorial();
            HideAll(startMenu, deathMenu, pauseScreen);
            ResetGame();
        }
        TutorialManager.i.StartTutorial();
        ingameUI.ShowHideAnimated(true);
    }

    public void PlayerDied()
    {
        var g = GameManager.i;
        CameraManager.i.FocusOnObject(g.hitObstacle != null ? g.hitObstacle.transform : g.hitFoot.transform);
        ObstacleMaterialManager.i.SpeedUp();
        _death = StartCoroutine(DeathCoroutine());
    }

    IEnumerator DeathCoroutine()
    {
        var g = GameManager.i;
        // WaitForSeconds uses scaled time. Example: with an ad baseline of 50, a first death at
        // 49.5 goes straight to the death menu, while one at 50 offers the continue screen; a
        // continued run or the tutorial never offers it.
        yield return new WaitForSeconds(g.settings.game.delayBeforeShowingDeathScreen);
        // One continue a run, offered when the run is at least the ad baseline long.
        if (!g.isContinuing && !TutorialManager.i.isActive && g.GetDistanceWalkedThisRun() >= ProgressManager.GetAdBaseline())
            WipeMenuManager.i.continueScreen.Show();
        else
            ShowDeathMenu();
    }

    public void ContinueRun()
    {
        // Undoes the SpeedUp from PlayerDied before GameManager resumes the run.
        ObstacleMaterialManager.i.Reset();
        GameManager.i.Continue();
        ingameUI.ShowHideAnimated(true);
    }

    public void ShowDeathMenu()
    {
        deathMenu.Show();
        SoundManager.i.GoToMenuMusic();
        // Mathf.RoundToInt rounds halves to even, so a distance of 12.5 is sent as 12 and 13.5 as
        // 14.
        AnalyticsManager.i.LevelEnded(Level(), Mathf.RoundToInt(GameManager.i.GetDistanceWalkedThisRun()));
        AdManager.i.TryShowInterstitial(AdManager.InterstitialType.Death);
    }

    /// <summary>
    /// Play again from the death menu.
    /// </summary>
    public void StartPlaying()
    {
        HideAll(deathMenu, shareMenu);
        ResetGame();
        ingameUI.ShowHideAnimated(true);
    }

    public void GoHome()
    {
        if (TutorialManager.i.isActive) TutorialManager.i.StopTutorial();
        HideAll(deathMenu, shopMenu, pauseScreen, shareMenu, WipeMenuManager.i.continueScreen);
        ingameUI.ForceHide();
        Time.timeScale = 1;
        ResetGame();
        startMenu.Show();
        SoundManager.i.GoToMenuMusic();
        AdManager.i.TryShowInterstitial(AdManager.InterstitialType.Main);
    }

    public void GoShop()
    {
        // Disabling the game makes Running false, so play time stops counting while the shop is
        // open.
        if (GameManager.i.state != GameManager.States.Disabled) GameManager.i.DisableGame();
        HideAll(startMenu, deathMenu, shareMenu);
        if (!shopMenu.isShowing) shopMenu.Show();
    }

    public void GoShopCoinDoubler()
    {
        GoShop();
        ShopSpaceManager.i.SelectCoinDoubler();
        shopMenu.Refresh();
    }

    public void ShowRateGamePopup()
    {
        // The popup counts as shown as soon as it opens, even if the player declines.
        PlayerPrefs.SetInt(RATEPOPUPKEY, 1);
        // Assigning replaces the handlers from any earlier showing instead of adding to them.
        ratePopup.onConfirmPressedEvent = RateGamePressed;
        ratePopup.onCancelPressedEvent = AnalyticsManager.i.RateGameDeclined;
        ratePopup.Show();
    }

    public void RateGamePressed()
    {
        // The rated key is set before the store opens, so DidRateGame becomes true whether or not
        // a rating is left.
        PlayerPrefs.SetInt(RATEDKEY, 1);
        AnalyticsManager.i.GameRated();
        Application.OpenURL(rateUrl + Application.identifier);
    }
}
