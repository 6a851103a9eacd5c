/*
 * Gates ad display on user consent, on elapsed-time rules and on purchase state, and turns SDK
 * callbacks into its own C# events. AwakeSingleton starts a coroutine that registers Heyzap
 * listeners, waits for the consent result, starts Heyzap and the BelvevikNews session, then sets
 * IsInitialized, which every public show method checks. TryShowInterstitial may show a
 * BelvevikNews creative instead of a Heyzap interstitial, and both paths share lastAdAt, the
 * per-session creative flag and the cumulative timer kept by UiManager. Display callbacks from
 * both SDKs feed the same shown and closed events and mute or restore audio around playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Heyzap;
using Belvevik;
using Belvevik.Gdpr;
using UnityEngine;

/// <summary>
/// Starts the ad SDK and BelvevikNews only after the consent prompt resolves. Every timing threshold
/// below is in minutes and is compared against seconds multiplied by 60.
/// </summary>
public class AdManager : MonoSingleton<AdManager>
{
    /// <summary>
    /// Set when a creative is shown and cleared on each resume that opens a new session; while set,
    /// both further creatives and Main interstitials are refused.
    /// </summary>
    private bool didShowBelvevikNewsCreativeThisSession = false;

    /// <summary>
    /// Death never tries a BelvevikNews creative and needs the continue screen to have appeared on
    /// the last run; Test tries a creative without its timers and, on device, always passes the
    /// interstitial rules.
    /// </summary>
    public enum InterstitialType
    {
        Main,
        Death,
        Test

    }

    public bool DebugMode = true;

    /// <summary>
    /// Each group is checked only for its own type; with these initializers a Main interstitial
    /// needs more than 300 s since first boot, 120 s since the last ad and 180 s of cumulative time
    /// since an ad.
    /// </summary>
    public float interstitialDeathTimeSinceAppLaunchedForFirstTime = 5f;
    public float interstitialDeathTimeSinceLastAdOfAnyType = 2f;
    public float interstitialDeathTimeSinceLastVideoCummulative = 3f;

    public float interstitialMainTimeSinceAppLaunchedForFirstTime = 5f;
    public float interstitialMainTimeSinceLastAdOfAnyType = 2f;
    public float interstitialMainTimeSinceLastVideoCummulative = 3f;

    public float noodlenewsTimeSinceAppLaunchedForFirstTime = 5f;
    public float noodlenewsTimeSinceLastAdOfAnyType = 2f;

    /// <summary>
    /// One-shot suppression: the next TryShowInterstitial that gets past the coin-doubler check
    /// clears it and returns, whether or not an ad would have been shown.
    /// </summary>
    public bool preventNextInterstitial = false;

    public bool IsInitialized { get; private set; }
    /// <summary>
    /// DateTime.Now ticks of the latest ad; 0 means unset.
    /// </summary>
    public long lastAdAt { get; private set; }
    public string LastRewardedContext { get; private set; }
    private bool oldMusicMutedState;
    private bool oldSfxMutedState;

    public event Action OnRewardedAdSuccessEvent;
    public event Action OnRewardedAdFailedEvent;
    public event Action OnRewardedAdCancelledEvent;
    public event Action OnAdShownEvent;
    public event Action OnAdClosedEvent;
    public event Action OnInterstitialAdClosedEvent;

    private bool didMuteAudioForBelvevikNews;

    /// <summary>
    /// Stamping lastAdAt here means no ad can pass a since-last-ad rule until that threshold has
    /// elapsed after launch.
    /// </summary>
    public override void AwakeSingleton()
    {
        LastRewardedContext = string.Empty;
        SetLastAdWatched();
        
        if (DebugMode)
        {
            Debug.Log("[AdManager] Waiting for GDPR consent before initializing...");
        }
        
        StartCoroutine(InitHeyzapAfterGdpr());
    }

    private IEnumerator InitHeyzapAfterGdpr()
    {
        // Listeners are registered before the consent wait so they are already in place when the
        // SDK is started below.
        BelvevikNewsClient.SetDebugLoggingEnabled(DebugMode);
        HeyzapAds.SetNetworkCallbackListener((network, callback) => HeyzapNetworkCallbackListener(network, callback));
        HZInterstitialAd.SetDisplayListener((adState, adTag) => HeyzapInterstitialDisplayListener(adState, adTag));
        HZIncentivizedAd.SetDisplayListener((adState, adTag) => HeyzapRewardedDisplayListener(adState, adTag));
        if (DebugMode)
        {
            HeyzapAds.ShowDebugLogs();
        }

        // Suspends until the consent prompt has a result; nothing below runs, and IsInitialized
        // stays false, until then.
        yield return Gdpr.WaitForIsTrackingAllowed();

        Debug.LogFormat("[AdManager] Initializing HeyZap with {0} ads", Gdpr.IsTrackingAllowed ? "personalized" : "generic");

        // In the editor the SDK is never started, yet IsInitialized still becomes true so the
        // editor simulation paths in the show methods can run.
        if (!Application.isEditor)
        {
            HeyzapAds.SetGdprConsent(Gdpr.IsTrackingAllowed);
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
            HZIncentivizedAd.Fetch();
        }

        InitBelvevikNewsAfterGdpr();
        // Set only after both SDKs are set up, so OnApplicationPause cannot open a session before
        // the first one starts.
        IsInitialized = true;
    }

    private void InitBelvevikNewsAfterGdpr()
    {
        // BelvevikNews takes the negated consent value, so it receives true when tracking is not
        // allowed.
        Debug.LogFormat("[AdManager] Initializing BelvevikNews with gdpr = {0}", !Gdpr.IsTrackingAllowed);
        BelvevikNewsClient.OnWillShowCreative += BelvevikNewsClientOnWillShowCreative;
        BelvevikNewsClient.OnDidDismissCreative += BelvevikNewsClientOnDidDismissCreative;
        BelvevikNewsClient.StartSession(PlatformUtil.UNITY_ANDROID ? "google" : "ios", !Gdpr.IsTrackingAllowed);
    }

    private void OnApplicationPause(bool pause)
    {
        // Each resume opens a new BelvevikNews session and re-allows one creative, but only after
        // consent is settled.
        if (!pause && IsInitialized && Gdpr.IsInitialized && !Gdpr.IsConsentPromptRequired)
        {
            BelvevikNewsClient.StartSession(PlatformUtil.UNITY_ANDROID ? "google" : "ios", !Gdpr.IsTrackingAllowed);
            // Clearing the flag lets TryShowNoodlenewsCreative and Main interstitials run again in
            // the new session.
            didShowBelvevikNewsCreativeThisSession = false;
        }
    }
    
    public void PreloadVideoAd()
    {
    }

    /// <summary>
    /// Before initialization, the editor raises the success event directly without touching ad
    /// timers, while a device reports failure so callers still get an outcome.
    /// </summary>
    public void ShowRewardedAd(string context)
    {
        if (!IsInitialized)
        {
            Debug.LogWarning("[AdManager] ShowRewardedAd called before AdManager finished initializing.");
            if (Application.isEditor)
            {
                OnRewardedAdSuccessEvent?.Invoke();
            } else
            {
                OnRewardedVideoAdViewFailed();
            }
            return;
        }

        // The editor and macOS player grant the reward through the same success path as a
        // completed ad, which also resets both ad timers.
        if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (DebugMode)
            {
                Debug.Log("[AdManager] Simulating successful rewarded ad.");
            }
            OnRewardedVideoAdViewSuccessful();
        }
        else
        {
            Debug.Log("[AdManager] Attempting to show rewarded ad...");
            AnalyticsManager.i.RewardedVideoAdOptIn(context);
            // Stored so the asynchronous display callbacks can attach analytics to the context
            // that requested the ad; it stays until the next device request.
            LastRewardedContext = context;
            HZIncentivizedAd.Show();
        }

    }

    /// <summary>
    /// Coin-doubler owners never see a creative. skipTimerCheck bypasses only the time rules; the
    /// once-per-session rule and the need for a pending creative still apply. Returns true only
    /// when ShowCreative was called.
    /// </summary>
    public bool TryShowNoodlenewsCreative(bool skipTimerCheck = false)
    {
        if (ProgressManager.IsCoinDoublerUnlocked()) return false;

        if (!IsInitialized)
        {
            Debug.LogWarning("[AdManager] TryShowNoodlenewsCreative called before AdManager finished initializing.");
            return false;
        }

        bool shouldShow = ShouldShowNoodlenewsCreative(skipTimerCheck);
        if (shouldShow)
        {
            if (DebugMode)
            {
                Debug.Log("[AdManager] Showing a BelvevikNews creative...");
            }

            didShowBelvevikNewsCreativeThisSession = true;
            BelvevikNewsClient.ShowCreative();

            return true;
        }
        else
        {
            if (DebugMode)
            {
                Debug.LogFormat("[AdManager] Skipping BelvevikNews creative. didShowThisSession({0}) hasPendingCreative({1})", didShowBelvevikNewsCreativeThisSession, BelvevikNewsClient.HasPendingCreative());
            }
        }

        return false;
    }

    private bool ShouldShowNoodlenewsCreative(bool skipTimerCheck = false)
    {
        bool shouldShow = true;
        // Both timers must be strictly exceeded: with the 5-minute initializer, 300 s since first
        // boot fails and 301 s passes.
        shouldShow = shouldShow && (skipTimerCheck || ProgressManager.GetRealTimeSinceFirstBootInSeconds() > noodlenewsTimeSinceAppLaunchedForFirstTime * 60);
        shouldShow = shouldShow && (skipTimerCheck || GetRealTimeSinceLastAdWatchedInSeconds() > noodlenewsTimeSinceLastAdOfAnyType * 60);
        shouldShow = shouldShow && !didShowBelvevikNewsCreativeThisSession;
        shouldShow = shouldShow && BelvevikNewsClient.HasPendingCreative();
        return shouldShow;
    }

    /// <summary>
    /// The coin-doubler and one-shot suppression checks come before the initialization check, so
    /// they apply even before the SDKs start.
    /// </summary>
    public void TryShowInterstitial(InterstitialType type)
    {
        if (ProgressManager.IsCoinDoublerUnlocked())
        {
            return;
        }

        if (preventNextInterstitial)
        {
            preventNextInterstitial = false;
            return;
        }

        if (!IsInitialized)
        {
            Debug.LogWarning("[AdManager] TryShowInterstitial called before AdManager finished initializing.");
            return;
        }

        // The editor simulates a full show-and-close cycle synchronously; it counts the
        // interstitial and resets the cumulative timer through OnAdShown but leaves lastAdAt
        // unchanged.
        if (Application.isEditor)
        {
            Debug.Log("[AdManager] Simulating interstitial ad shown.");
            ProgressManager.IncreaseInterstitialsShown();
            OnAdShown();
            OnAdClosed();
            OnInterstitialAdClosed();
        }
        else
        {
            // Main and Test try a creative first, Test with timers skipped; a shown creative
            // counts as an interstitial, restarts the since-last-ad clock, and the Heyzap
            // interstitial is not tried.
            if (type != InterstitialType.Death && TryShowNoodlenewsCreative(type == InterstitialType.Test))
            {
                ProgressManager.IncreaseInterstitialsShown();
                SetLastAdWatched();
            }
            else if (ShouldShowInterstitial(type))
            {
                if (DebugMode)
                {
                    Debug.Log("[AdManager] Showing an interstitial ad...");
                }

                ProgressManager.IncreaseInterstitialsShown();
                HZInterstitialAd.Show();
                // lastAdAt is stamped when Show is requested, while the cumulative timer resets
                // only when the SDK reports "show".
                SetLastAdWatched();
            }
            else
            {
                if (DebugMode)
                {
                    Debug.Log("[AdManager] Skipping interstitial ad...");
                }

            }
        }
    }

    private bool ShouldShowInterstitial (InterstitialType type)
    {
        bool shouldShow = true;

        if (type == InterstitialType.Death)
        {

            shouldShow = shouldShow && ProgressManager.GetRealTimeSinceFirstBootInSeconds() > interstitialDeathTimeSinceAppLaunchedForFirstTime * 60;
            shouldShow = shouldShow && GetRealTimeSinceLastAdWatchedInSeconds() > interstitialDeathTimeSinceLastAdOfAnyType * 60;
            // UiManager's cumulative time is reset whenever any ad is shown or a rewarded ad
            // completes.
            shouldShow = shouldShow && UiManager.i.GetCummulativeTimeSinceAd() > interstitialDeathTimeSinceLastVideoCummulative * 60;
            shouldShow = shouldShow && WipeMenuManager.i.continueScreen.showedContinueOnLastRun;
        }
        else if (type == InterstitialType.Main)
        {
            shouldShow = shouldShow && ProgressManager.GetRealTimeSinceFirstBootInSeconds() > interstitialMainTimeSinceAppLaunchedForFirstTime * 60;
            shouldShow = shouldShow && GetRealTimeSinceLastAdWatchedInSeconds() > interstitialMainTimeSinceLastAdOfAnyType * 60;
            // Any creative shown this session blocks Main interstitials until the next resume.
            shouldShow = shouldShow && !didShowBelvevikNewsCreativeThisSession;
            shouldShow = shouldShow && UiManager.i.GetCummulativeTimeSinceAd() > interstitialMainTimeSinceLastVideoCummulative * 60;
        }
        else if (type == InterstitialType.Test)
        {
            shouldShow = true;
        }

        return shouldShow;
    }

    private void SetLastAdWatched()
    {
        lastAdAt = DateTime.Now.Ticks;
    }

    /// <summary>
    /// Ticks are 100 ns units: a gap of 1,500,000,000 ticks gives 150 s, passing a 2-minute rule of
    /// 120 s; the cast truncates toward zero, and an unset stamp reads as Int32.MaxValue so every
    /// since-last-ad rule passes.
    /// </summary>
    private int GetRealTimeSinceLastAdWatchedInSeconds()
    {
        if (lastAdAt == 0) {
            return Int32.MaxValue;
        }
        
        double delta = new TimeSpan(DateTime.Now.Ticks - lastAdAt).TotalSeconds;
        return (int)delta;
    }

    /// <summary>
    /// A completed rewarded ad restarts both the since-last-ad clock and the cumulative timer
    /// before listeners hear of success.
    /// </summary>
    private void OnRewardedVideoAdViewSuccessful()
    {
        SetLastAdWatched();
        UiManager.i.ResetCummulativeTimeSinceAd();
        OnRewardedAdSuccessEvent?.Invoke();
    }

    private void OnRewardedVideoAdViewFailed()
    {
        OnRewardedAdFailedEvent?.Invoke();
    }

    private void OnRewardedVideoAdViewCancelled()
    {
        OnRewardedAdCancelledEvent?.Invoke();
    }

    private void OnAdShown()
    {
        UiManager.i.ResetCummulativeTimeSinceAd();
        OnAdShownEvent?.Invoke();
    }

    private void OnAdClosed()
    {
        OnAdClosedEvent?.Invoke();
    }

    private void OnInterstitialAdClosed()
    {
        OnInterstitialAdClosedEvent?.Invoke();
    }

    /// <summary>
    /// Records each channel's prior mute state and mutes only channels that were audible, so
    /// UnmuteAudio can return both to how they were.
    /// </summary>
    private void MuteAudio()
    {
        oldMusicMutedState = SoundManager.i.IsMusicMuted;
        if (!oldMusicMutedState)
        {
            SoundManager.i.MuteMusic(true);
        }
        oldSfxMutedState = SoundManager.i.IsSFXMuted;
        if (!oldSfxMutedState)
        {
            SoundManager.i.MuteSFX(true);
        }
    }

    /// <summary>
    /// Restores from the fields written by the latest MuteAudio, so it relies on a MuteAudio having
    /// run first.
    /// </summary>
    private void UnmuteAudio()
    {
        SoundManager.i.MuteMusic(oldMusicMutedState);
        SoundManager.i.MuteSFX(oldSfxMutedState);
    }

    // Callback Implementations
    private void HeyzapNetworkCallbackListener(string network, string callback)
    {
        if (DebugMode)
        {
            Debug.LogFormat("[AdManager] Network Callback : network({0}) callback({1})", network, callback);
        }
    }

    /// <summary>
    /// Each state string is checked independently with exact, case-sensitive Equals; "hide" here
    /// raises only the general closed event, not the interstitial one.
    /// </summary>
    private void HeyzapRewardedDisplayListener(string adState, string adTag)
    {
        if (DebugMode)
        {
            Debug.LogFormat("[AdManager] Rewarded Callback : adState({0}) adTag({1}) context({2})", adState, adTag, LastRewardedContext);
        }

        // Analytics Callbacks
        if (adState.Equals("incentivized_result_complete"))
        {
            AnalyticsManager.i.RewardedVideoAdCompleted(LastRewardedContext);
            OnRewardedVideoAdViewSuccessful();
        }
        if (adState.Equals("incentivized_result_incomplete"))
        {
            AnalyticsManager.i.RewardedVideoAdCancelled(LastRewardedContext);
            OnRewardedVideoAdViewCancelled();
        }
        if (adState.Equals("show"))
        {
            AnalyticsManager.i.RewardedVideoAdShown(LastRewardedContext);
            OnAdShown();
        }
        if (adState.Equals("hide"))
        {
            OnAdClosed();

        }
        if (adState.Equals("failed"))
        {
            AnalyticsManager.i.RewardedVideoAdFailed(LastRewardedContext);
            OnRewardedVideoAdViewFailed();
        }

        // Audio Callbacks
        if (adState.Equals("audio_starting"))
        {
            MuteAudio();
        }
        if (adState.Equals("audio_finished"))
        {
            UnmuteAudio();
        }
    }

    /// <summary>
    /// Unlike rewarded ads, "hide" here raises both closed events, and "failed" only reports to
    /// analytics.
    /// </summary>
    private void HeyzapInterstitialDisplayListener(string adState, string adTag)
    {
        if (DebugMode)
        {
            Debug.LogFormat("[AdManager] Interstitial Callback : adState({0}) adTag({1})", adState, adTag);
        }

        // Analytics Callbacks
        if (adState.Equals("show"))
        {
            OnAdShown();
            AnalyticsManager.i.ForcedInterstitialAdShown();
        }
        if (adState.Equals("hide"))
        {
            OnAdClosed();
            OnInterstitialAdClosed();
        }
        if (adState.Equals("failed"))
        {
            AnalyticsManager.i.ForcedInterstitialAdFailed();
        }

        // Audio Callbacks
        if (adState.Equals("audio_starting"))
        {
            MuteAudio();
        }
        if (adState.Equals("audio_finished"))
        {
            UnmuteAudio();
        }
    }

    /// <summary>
    /// Remembers whether this creative muted audio so dismissal restores sound only in that case.
    /// </summary>
    private void BelvevikNewsClientOnWillShowCreative(bool shouldMuteAudio)
    {
        OnAdShown();

        if (shouldMuteAudio)
        {
            didMuteAudioForBelvevikNews = true;
            MuteAudio();
        } else {
            didMuteAudioForBelvevikNews = false;
        }

        AnalyticsManager.i.BelvevikNewsCreativeShown();
    }

    /// <summary>
    /// A dismissal is reported to listeners like an interstitial hide, raising both closed events
    /// whichever way the user left the creative.
    /// </summary>
    private void BelvevikNewsClientOnDidDismissCreative(bool positiveActionTaken)
    {
        if (didMuteAudioForBelvevikNews)
        {
            UnmuteAudio();
        }
        didMuteAudioForBelvevikNews = false;

        if (positiveActionTaken)
        {
            AnalyticsManager.i.BelvevikNewsCreativeClickedThrough();
        } else {
            AnalyticsManager.i.BelvevikNewsCreativeDismissed();
        }

        OnAdClosed();
        OnInterstitialAdClosed();
    }
}
