/*
 * Sends each game event to two analytics backends: Flurry through the private wrappers and Unity
 * Analytics through AnalyticsEvent. Flurry stays off until a coroutine, started when the singleton
 * wakes, has waited for the GDPR consent decision. Only when tracking is allowed does that
 * coroutine start a session with the key for the current platform and set the flag that every
 * Flurry wrapper checks. Until then the Flurry calls are skipped silently, while the
 * AnalyticsEvent calls in the public methods run without that check. Timed Flurry events are
 * paired by event name, with one start call and one end call.
 */
using System.Collections;
using System.Collections.Generic;
using Belvevik;
using Belvevik.Gdpr;
using Prime31;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class AnalyticsManager : MonoSingleton<AnalyticsManager>
{
    public bool DebugMode;

    /// <summary>
    /// Set only after the Flurry session has started; every Flurry wrapper reads it, and
    /// IsInitialized exposes it.
    /// </summary>
    private bool isFlurryInitialized = false;

    //Flurry keys
    public string AndroidApiKey = string.Empty;
    public string iOSApiKey = string.Empty;

    /// <summary>
    /// Stays false when consent is refused, because the coroutine exits before the flag is set.
    /// </summary>
    public bool IsInitialized => isFlurryInitialized;

    public override void AwakeSingleton()
    {
        base.AwakeSingleton();

        // A missing key is only logged as an error, and startup goes on regardless.
        if (string.IsNullOrEmpty(AndroidApiKey))
        {
            Debug.LogError("[AnalyticsManager] Flurry Android API key is not set");
        }

        if (string.IsNullOrEmpty(iOSApiKey))
        {
            Debug.LogError("[AnalyticsManager] Flurry iOS API key is not set");
        }

        // Initialization deferred until GDPR consent has been decided.

        StartCoroutine(StartSessionAfterGdprConsent());
    }

    /// <summary>
    /// Suspends until the GDPR module reports its decision. It then either stops with Flurry left
    /// uninitialized or starts the session and sets the flag.
    /// </summary>
    private IEnumerator StartSessionAfterGdprConsent()
    {
        if (DebugMode)
        {
            Debug.Log("[AnalyticsManager] Waiting for GDPR consent...");
        }

        yield return Belvevik.Gdpr.Gdpr.WaitForIsTrackingAllowed();
        if (!Belvevik.Gdpr.Gdpr.IsTrackingAllowed)
        {
            // We haven't initialized Flurry, so the trackers will be no-ops
            Debug.Log("[AnalyticsManager] Consent not provided. Flurry will not be initialized");
            yield break;
        }

        if (DebugMode)
        {
            Debug.Log("[AnalyticsManager] Consent provided. Initializing Flurry now.");
        }
        // An iPhone player uses the iOS key, and every other platform, the editor included, uses
        // the Android key.
        string apiKey = Application.platform == RuntimePlatform.IPhonePlayer ? iOSApiKey : AndroidApiKey;
        FlurryAnalytics.startSession(apiKey, DebugMode);

        // The flag is set only after startSession returns, so if startSession throws, the
        // coroutine ends with the flag still false.
        isFlurryInitialized = true;
    }

    /// <summary>
    /// Each Flurry wrapper does nothing before initialization. It logs any exception from Flurry
    /// instead of rethrowing it, so the calling game code carries on.
    /// </summary>
    void LogFlurryEvent(string eventName)
    {
        try
        {
            if (isFlurryInitialized)
                FlurryAnalytics.logEvent(eventName);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    void LogFlurryEvent(string eventName, Dictionary<string,string> eventParameters)
    {
        try
        {
            if (isFlurryInitialized)
                FlurryAnalytics.logEvent(eventName, eventParameters);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// Passing true opens a timed event, which runs until EndTimedFlurryEvent is called with the
    /// same name.
    /// </summary>
    void StartTimedFlurryEvent(string eventName)
    {
        try
        {
            if (isFlurryInitialized)
                FlurryAnalytics.logEvent(eventName, true);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    /// <summary>
    /// Closes the timed event opened under the same name and attaches the parameters when it ends.
    /// </summary>
    void EndTimedFlurryEvent(string eventName, Dictionary<string,string> eventParameters)
    {
        try
        {
            if (isFlurryInitialized)
                FlurryAnalytics.endTimedEvent(eventName, eventParameters);
        }
        catch (System.Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    // CUSTOM METHODS TO TRACK EVENTS
    // Custom method to track each event in the game for better readability

    public void BelvevikNewsCreativeShown()
    {
        LogFlurryEvent("BelvevikNews.CreativeShown");
        AnalyticsEvent.Custom("BelvevikNews.CreativeShown");
    }

    public void BelvevikNewsCreativeClickedThrough()
    {
        LogFlurryEvent("BelvevikNews.CreativeClickedThrough");
        AnalyticsEvent.Custom("BelvevikNews.CreativeClickedThrough");
    }

    public void BelvevikNewsCreativeDismissed()
    {
        LogFlurryEvent("BelvevikNews.CreativeDismissed");
        AnalyticsEvent.Custom("BelvevikNews.CreativeDismissed");
    }

    public void ForcedInterstitialAdShown()
    {
        LogFlurryEvent("ForcedInterstitialAd.Shown");
        AnalyticsEvent.Custom("ForcedInterstitialAd.Shown");
    }

    public void ForcedInterstitialAdFailed()
    {
        LogFlurryEvent("ForcedInterstitialAd.Failed");
        AnalyticsEvent.Custom("ForcedInterstitialAd.Failed");
    }

    /// <summary>
    /// Only the opt-in sends its context to Flurry. The other rewarded-video events send bare names
    /// to Flurry, and Shown sends nothing to Unity Analytics.
    /// </summary>
    public void RewardedVideoAdOptIn(string context)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Context", context);
        LogFlurryEvent("RewardedVideoAd.OptIn", eventParameters);

        // The leading true marks the ad as rewarded, and network and placement are left null.
        AnalyticsEvent.AdStart(true, null, null, new Dictionary<string, object>
        {
            {"Context", context}
        });
    }

    public void RewardedVideoAdShown(string context)
    {
        LogFlurryEvent("RewardedVideoAd.Shown");
    }

    public void RewardedVideoAdCompleted(string context)
    {
        LogFlurryEvent("RewardedVideoAd.Completed");
        AnalyticsEvent.AdComplete(true, null, null, new Dictionary<string, object>
        {
            {"Context", context}
        });
    }

    public void RewardedVideoAdCancelled(string context)
    {
        LogFlurryEvent("RewardedVideoAd.Cancelled");
        // To Unity Analytics, a cancel and a failure are both reported as an ad skip, told apart
        // only by the Reason value.
        AnalyticsEvent.AdSkip(true, null, null, new Dictionary<string, object>
        {
            { "Context", context },
            { "Reason", "UserCancelled" }
        });
    }

    public void RewardedVideoAdFailed(string context)
    {
        LogFlurryEvent("RewardedVideoAd.Failed");
        AnalyticsEvent.AdSkip(true, null, null, new Dictionary<string, object>
        {
            { "Context", context },
            { "Reason", "Failed" }
        });
    }

    /// <summary>
    /// Flurry receives every field as a string, the price included. Unity Analytics gets the price
    /// narrowed to float, and the currency is not passed to it.
    /// </summary>
    public void PurchasedSuccessful(string context, string itemName, string itemId, double price, string currency, string transactionId)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Context", context);
        eventParameters.Add("Item Name", itemName);
        eventParameters.Add("Item Id", itemId);
        eventParameters.Add("Price", price.ToString());
        eventParameters.Add("Currency", currency);
        eventParameters.Add("Transaction Id", transactionId);
        LogFlurryEvent("PurchasedSuccessful", eventParameters);

        AnalyticsEvent.IAPTransaction(context, (float)price, itemId, itemName, null, transactionId);
    }

    public void PurchaseFailed(string context, string productId,  string transactionID, string failureReason)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Context", context);
        eventParameters.Add("Product Id", productId);
        eventParameters.Add("Transaction ID", transactionID);
        eventParameters.Add("Failure Reason", failureReason);
        LogFlurryEvent("PurchaseFailed", eventParameters);

        AnalyticsEvent.Custom("PurchaseFailed", new Dictionary<string, object>
        {
            { "Context", context },
            { "Product Id", productId },
            { "Transaction ID", transactionID },
            { "Failure Reason", failureReason },
        });
    }

    public void SkinUnlocked(string skinId, AcquisitionType acquisitionType, string context)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Skin", skinId);
        eventParameters.Add("Context", context);
        eventParameters.Add("AcquisitionType", acquisitionType.ToString());
        LogFlurryEvent("SkinUnlocked", eventParameters);

        // Records a quantity of one, with the acquisition type and context passed through and the
        // item type fixed as Skin.
        AnalyticsEvent.ItemAcquired(acquisitionType, context, 1, skinId, "Skin");
    }

    public void SocialShare(string context, bool isGif)
    {
        // A GIF is reported as a video share and anything else as an image, with no social network
        // named.
        ShareType shareType = isGif ? ShareType.Video : ShareType.Image;
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("Context", context);
        eventParameters.Add("ShareType", shareType.ToString());
        LogFlurryEvent("SocialShare", eventParameters);

        AnalyticsEvent.SocialShare(shareType, SocialNetwork.None, null, null, new Dictionary<string, object>
        {
            {"Context", context}
        });
    }

    public void MoreGamesClicked()
    {
        LogFlurryEvent("MoreGamesClicked");
        AnalyticsEvent.Custom("MoreGamesClicked");
    }

    public void LeaderboardClicked()
    {
        LogFlurryEvent("LeaderboardClicked");
        AnalyticsEvent.Custom("LeaderboardClicked");
    }

    public void AchievementClicked()
    {
        LogFlurryEvent("AchievementClicked");
        AnalyticsEvent.Custom("AchievementClicked");
    }

    /// <summary>
    /// The Flurry start and end calls must both use the name Tutorial for the duration to be
    /// measured.
    /// </summary>
    public void TutorialStarted()
    {
        StartTimedFlurryEvent("Tutorial");
        AnalyticsEvent.TutorialStart();
    }
    public void TutorialCompleted(float duration)
    {
        // The duration argument goes only to Unity Analytics. Flurry measures its own timing and
        // ends the event with no parameters.
        EndTimedFlurryEvent("Tutorial", new Dictionary<string, string>());
        AnalyticsEvent.TutorialComplete(null, new Dictionary<string, object>
        {
            { "Duration", duration}
        });
    }

    public void LevelStarted(string levelId)
    {
        // The level id reaches Flurry only when the level ends, through the parameters built in
        // LevelEnded.
        StartTimedFlurryEvent("Level");
        AnalyticsEvent.LevelStart(levelId);
    }

    public void LevelEnded(string levelId, int distance)
    {
        Dictionary<string, string> eventParameters = new Dictionary<string, string>();
        eventParameters.Add("LevelId", levelId);
        eventParameters.Add("Distance", distance.ToString());
        // Example: LevelEnded("3", 250) ends the timed Level event with LevelId "3" and Distance
        // "250" as strings, and sends Distance to Unity Analytics as the int 250.
        EndTimedFlurryEvent("Level", eventParameters);
        AnalyticsEvent.LevelComplete(levelId, new Dictionary<string, object>
        {
            {"Distance", distance}
        });
    }

    /// <summary>
    /// The package check calls this only after IsInitialized turns true, so the Flurry event is not
    /// skipped before the app quits.
    /// </summary>
    public void PackageNameCheckFailed(string packageName)
    {
        var logValues = new Dictionary<string, string>();
        logValues.Add("PackageName", packageName);
        LogFlurryEvent("PackageNameCheckFailed", logValues);

        AnalyticsEvent.Custom("PackageNameCheckFailed", new Dictionary<string, object>
        {
            { "PackageName", packageName },
        });
    }

    public void GameRated()
    {
        LogFlurryEvent("GameRated");
        AnalyticsEvent.Custom("GameRated");
    }

    public void RateGameDeclined()
    {
        LogFlurryEvent("RateGameDeclined");
        AnalyticsEvent.Custom("RateGameDeclined");
    }
}
