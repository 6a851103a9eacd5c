// Stand-in for the publisher's news client (Belvevik.BelvevikNewsClient): a creative is pending after each session start.
using System;
using UnityEngine;

namespace Belvevik
{
    public static class BelvevikNewsClient
    {
        public static event Action<bool> OnWillShowCreative, OnDidDismissCreative;
        static bool pending;
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() { pending = false; OnWillShowCreative = OnDidDismissCreative = null; }
        static void Log(string s) => Console.Error.WriteLine("[BelvevikNews] " + s);
        public static void SetDebugLoggingEnabled(bool enabled) { }
        public static void StartSession(string store, bool noTracking)
        {
            pending = true;
            Log($"session started: store {store}, no tracking {noTracking}");
        }
        public static bool HasPendingCreative() => pending;
        // The creative shows with sound (shouldMuteAudio true) and is closed without the positive action.
        public static void ShowCreative()
        {
            if (!pending) { Log("no creative pending"); return; }
            pending = false;
            Log("creative shown");
            OnWillShowCreative?.Invoke(true);
            Log("creative dismissed");
            OnDidDismissCreative?.Invoke(false);
        }
        public static void ShowMoreGames() => Log("more games shown");
    }
}
