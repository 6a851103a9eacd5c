// Stand-in for the publisher's news client (Belvevik.BelvevikNewsClient): a creative is pending after each session start.
using System;
using System.Collections;
using UnityEngine;

namespace Belvevik
{
    public static class BelvevikNewsClient
    {
        public static event Action<bool> OnWillShowCreative, OnDidDismissCreative;
        static bool pending;
        static Runner runner;
        class Runner : MonoBehaviour { }
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() { pending = false; runner = null; OnWillShowCreative = OnDidDismissCreative = null; }
        static void Log(string s) => Console.Error.WriteLine("[BelvevikNews] " + s);
        public static void SetDebugLoggingEnabled(bool enabled) { }
        public static void StartSession(string store, bool noTracking)
        {
            pending = true;
            Log($"session started: store {store}, no tracking {noTracking}");
        }
        public static bool HasPendingCreative() => pending;
        // The creative shows with sound (shouldMuteAudio true); the next frame it is closed without the positive action.
        public static void ShowCreative()
        {
            if (!pending) { Log("no creative pending"); return; }
            pending = false;
            Log("creative shown");
            OnWillShowCreative?.Invoke(true);
            if (runner == null)
            {
                var go = new GameObject("[BelvevikNews]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            runner.StartCoroutine(Dismiss());
        }
        static IEnumerator Dismiss()
        {
            yield return null;
            Log("creative dismissed");
            OnDidDismissCreative?.Invoke(false);
        }
        public static void ShowMoreGames() => Log("more games shown");
    }
}
