/*
 * Runs the death screen. OnShow credits the run's coins and counters, reports the distance to best
 * score, leaderboard and achievements, fills the texts and starts a coroutine. The coroutine plays
 * the show animation, may open the missions panel and wait for it, shows the CTA ribbons after two
 * seconds, then waits for panels and popups to close before a possible sign-in or rating prompt.
 * The missions panel slides on y, resting at 350 and open at 0.
 */
using System;
using System.Collections;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DeathMenuManager : GlitchUIElement
{
    public CTAMenuManager ctaManager;
    public RawImage actionReplayImage;
    public MascotteUIController mascotte;
    public RectTransform summaryPanel;
    public MissionMenuManager missionsPanel;
    public RectTransform missionsPanelRT;
    public GameObject topScoreText;
    public GameObject starterpackButton;
    public DeathCoinCounter coinCounter;
    public TextMeshProUGUI meters;
    public TextMeshProUGUI metersTop;
    public Animator animator;
    public Animator shareButtonAnimator;
    public float minWait = .5f;
    public string lastMascotteKey;
    public bool debugForceShowMissionsPanel;

    /// <summary>
    /// Set by OnMissionsPressed and cleared by OnMissionsBackPressed; AnimateShowCoroutine waits on
    /// it.
    /// </summary>
    private bool _missionPanelShowing;

    void Start()
    {
        
    }

    public void OnPlayPressed()
    {
        UiManager.i.StartPlaying();
    }
    
    public void OnHomePressed()
    {
        UiManager.i.GoHome();
    }

    public void OnMissionsPressed()
    {
        _missionPanelShowing = true;
        missionsPanelRT.DOAnchorPosY(0, 0.3f).SetEase(Ease.InOutQuad);
        missionsPanel.AnimateOpenPanel();
    }

    public void OnMissionsBackPressed()
    {
        missionsPanelRT.DOAnchorPosY(350, 0.2f).SetEase(Ease.InOutQuad);
        _missionPanelShowing = false;
    }

    public bool IsMissionsPanelOpen()
    {
        return _missionPanelShowing;      
    }


    public void OnSummaryPressed()
    {
	    
    }
    
    public void OnSummaryBackPressed()
    {
		
    }

    public void OnSharePressed()
    {
        UiManager.i.shareMenu.ShowDeathShare();
    }

    public void OnRankingPressed()
    {
        LeaderboardManager.Show();
    }

    public override void OnShow()
    {
        shareButtonAnimator.Rebind();
        
        SetMascotteText();
        missionsPanel.gameObject.SetActive(true);
        MissionManager.i.UpdateFinalDistances();
        ProgressManager.AddMissionsTry();
        missionsPanel.Refresh();
        coinCounter.Init();
        // The CTA menu stays hidden until the coroutine shows it, and ResetGetCoins makes the ad
        // ribbon available again for this screen.
        ctaManager.Hide();
        
        ctaManager.ResetGetCoins();

        ProgressManager.AddCoins(GameManager.i.coinsCollectedThisRun);
        ProgressManager.saveFile.cockroachCounter += GameManager.i.cockroachesThisRun;
        ProgressManager.saveFile.poopstepCounter += GameManager.i.poopstepsThisRun;

        coinCounter.Animate();
        
        // The rounded distance feeds every report. IsNewTopScore then checks equality with
        // GetBestDistance, not greater-than.
        var dist = Mathf.RoundToInt(GameManager.i.GetDistanceWalkedThisRun());
        
        ProgressManager.SetBestDistance(dist);
        LeaderboardManager.ReportDistance(dist);
        AchievementsManager.ReportDistance(dist);
        
        metersTop.text = GetNiceTopDistance();
        meters.text = GetNiceDistance();
        topScoreText.SetActive(IsNewTopScore());
        
        ActionReplayPngCamera.i.SetValues(GameManager.i.hitFoot.transform);

        StartCoroutine(AnimateShowCoroutine());
        starterpackButton.SetActive(false);

        // The first time games played reaches the threshold, with starterPackAt still 0, this
        // opens the remove-ads popup, stores an expiry of now plus starterPackDays in ticks and
        // schedules a notification. The button shows on every later death screen.
        var showStarterpack = ProgressManager.GetGamesPlayed() >= GameManager.i.settings.store.gamesPlayedBeforeShowRemoveAds;

        if (showStarterpack)
        {
            if (ProgressManager.saveFile.starterPackAt == 0)
            {
                OnRemoveAdsPRessed();
                ProgressManager.saveFile.starterPackAt = DateTime.Now.AddDays(GameManager.i.settings.store.starterPackDays).Ticks;
                NotificationsManager.i.SetStarterpackNotification();
            }
            
            starterpackButton.SetActive(true);
        }

        // Saving last stores the credited coins, counters and starter pack time in one pass.
        ProgressManager.SaveProgress();
    }

    private void SetMascotteText()
    {
        // The key falls back to "fire" when no obstacle was hit, giving "death.fire".
        var key = "fire";
        var subKey = "death";
        
        if (GameManager.i.hitObstacle != null)
            key = GameManager.i.hitObstacle.localizationString;

        if (GameManager.i.steppedInPoop && Random.value < .2f)
            subKey = "death.dogpoop";

        lastMascotteKey = "death." + key;
        mascotte.ShowText(lastMascotteKey, subKey);
    }

    private IEnumerator AnimateShowCoroutine()
    {
        
        actionReplayImage.color = Color.white;
        animator.Play("Death Screen Show");

        // Starts the panel at 400 and slides it up to its resting 350.
        missionsPanelRT.anchoredPosition = missionsPanelRT.anchoredPosition.withY(400);
        missionsPanelRT.DOAnchorPosY(350, 0.3f).SetEase(Ease.InOutQuad);

        ActionReplayManager.i.Clear();

        // Opens the panel once when every mission is complete; the flag skips it on later deaths,
        // and the coroutine pauses until the player closes it.
        if ((missionsPanel.allComplete && !missionsPanel.completeMissionShown) || debugForceShowMissionsPanel)
        {
            missionsPanel.completeMissionShown = true;
            OnMissionsPressed();
            yield return new WaitWhile(IsMissionsPanelOpen);
        }
            
        ActionReplayManager.instance.SetupScreen();

        // Together with the next wait, the CTA ribbons appear 2 seconds after this point.
        yield return new WaitForSeconds(.5f);
        
        yield return new WaitForSeconds(1.5f);
        
        ctaManager.Show();
        
        // Holds back the follow-up prompts while the missions panel, the unlock menu or the gift
        // menu is up, or while completeMissionShown is true.
        yield return new WaitWhile(() => missionsPanel.completeMissionShown || IsMissionsPanelOpen() || UiManager.i.unlockMenu.isShowing || UiManager.i.giftMenu.isShowing);
        
        // On Android the sign-in popup is offered once, since DidPromptForLogin is then set;
        // otherwise the rating popup shows from level 4 until it has been shown once.
        if(UnityEngine.Application.platform == RuntimePlatform.Android && !ProgressManager.HasAttemptedFirstLogin && !ProgressManager.DidPromptForLogin)
        {
            UiManager.i.gpgsPopup.onConfirmPressedEvent = ProgressManager.SignIn;
            UiManager.i.gpgsPopup.Show();
            ProgressManager.DidPromptForLogin = true;
        }
        else if(MissionManager.i.GetCurrentLevel() >= 4 && !UiManager.i.DidShowRatePopup)
        {
            UiManager.i.ShowRateGamePopup();
        }
        
    }

    public override void OnHide()
    {
        mascotte.Hide();
    }

    public string GetNiceDistance()
    {
        return $"{Mathf.RoundToInt(GameManager.i.GetDistanceWalkedThisRun())}{GameManager.i.settings.game.measurementString}";
    }
    
    public string GetNiceTopDistance()
    {
	    // Uppercases the localized template, then puts the rounded best distance and unit in place
	    // of #.
	    return LocalizationManager.GetTranslation("$menu.top").ToUpperInvariant().Replace("#", $"{Mathf.RoundToInt(ProgressManager.GetBestDistance())}{GameManager.i.settings.game.measurementString}");
    }

    public bool IsNewTopScore()
    {
        return Mathf.RoundToInt(GameManager.i.GetDistanceWalkedThisRun()) == ProgressManager.GetBestDistance();
    }

    public void OnRemoveAdsPRessed()
    {
        UiManager.i.coindoublerPopup.ShowRemoveAds();
    }
}
