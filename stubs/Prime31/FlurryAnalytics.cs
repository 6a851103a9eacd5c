// Stand-in for Flurry through Prime31 (Prime31.FlurryAnalytics): events are printed and kept in FlurryAnalytics.events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static readonly List<string> events = new List<string>();
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() => events.Clear();
        static void Log(string s) { events.Add(s); Console.Error.WriteLine("[Flurry] " + s); }
        static string Args(Dictionary<string, string> p) => p == null || p.Count == 0 ? "" : " " + string.Join(", ", p.Select(kv => kv.Key + "=" + kv.Value));
        /// <summary>
        /// The apiKey and enableCrashReporting arguments are ignored here; Prime31's plugin passes
        /// them to Flurry to start its session.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting = false) => Log("session started");
        public static void logEvent(string eventName, bool isTimed = false) => Log(eventName + (isTimed ? " (timed)" : ""));
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false) => Log(eventName + Args(parameters) + (isTimed ? " (timed)" : ""));
        public static void endTimedEvent(string eventName, Dictionary<string, string> parameters = null) => Log(eventName + " ended" + Args(parameters));
    }
}
