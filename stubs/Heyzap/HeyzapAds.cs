// Stand-in for the Heyzap ads SDK (Heyzap): after Start every ad runs to its end over about a second of frames.
using System;
using System.Collections;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public delegate void NetworkCallbackListener(string network, string callback);
        public const int FLAG_NO_OPTIONS = 0;
        static NetworkCallbackListener networkListener;
        static bool started;
        static Runner runner;
        class Runner : MonoBehaviour { }
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() { runner = null; started = false; }
        internal static void Log(string s) => Console.Error.WriteLine("[Heyzap] " + s);
        public static void SetNetworkCallbackListener(NetworkCallbackListener listener) => networkListener = listener;
        public static void ShowDebugLogs() => Log("debug logs on");
        public static void SetGdprConsent(bool consent) => Log("GDPR consent " + consent);
        public static void Start(string publisherId, int options)
        {
            started = true;
            Log("started, publisher " + publisherId);
            networkListener?.Invoke("heyzap", "initialized");
        }
        /// <summary>
        /// This only logs; the Heyzap SDK opens its mediation test-suite screen.
        /// </summary>
        public static void ShowMediationTestSuite() => Log("mediation test suite shown");
        // Before Start the ad fails; after it: show, audio_starting, then about 1 s later audio_finished,
        // incentivized_result_complete (rewarded only) and hide.
        internal static void Play(HZInterstitialAd.AdDisplayListener listener, string kind, bool rewarded)
        {
            if (runner == null)
            {
                var go = new GameObject("[Heyzap]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.StartCoroutine(Run(listener, kind, rewarded, started));
        }
        static IEnumerator Run(HZInterstitialAd.AdDisplayListener listener, string kind, bool rewarded, bool ready)
        {
            yield return null;
            void Say(string state) { Log(kind + " " + state); listener?.Invoke(state, "default"); }
            if (!ready) { Say("failed"); yield break; }
            Say("show");
            Say("audio_starting");
            for (float t = 0; t < 1f; t += Time.unscaledDeltaTime) yield return null;
            Say("audio_finished");
            if (rewarded) Say("incentivized_result_complete");
            Say("hide");
        }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static AdDisplayListener listener;
        public static void SetDisplayListener(AdDisplayListener l) => listener = l;
        public static void Show() => HeyzapAds.Play(listener, "interstitial", false);
    }

    public static class HZIncentivizedAd
    {
        static HZInterstitialAd.AdDisplayListener listener;
        public static void SetDisplayListener(HZInterstitialAd.AdDisplayListener l) => listener = l;
        /// <summary>
        /// Fetch only logs, and Show plays without it; in the Heyzap SDK a rewarded ad must be
        /// fetched before Show can display it.
        /// </summary>
        public static void Fetch() => HeyzapAds.Log("rewarded ad fetched");
        public static void Show() => HeyzapAds.Play(listener, "rewarded", true);
    }
}
