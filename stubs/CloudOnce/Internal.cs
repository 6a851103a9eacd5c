// Stand-in for CloudOnce (CloudOnce.Internal, CloudOnce.Internal.Utils): achievements, leaderboards, conflict resolution, Base64.
using System;
using System.Collections.Generic;
using System.Text;

namespace CloudOnce.Internal
{
    public class UnifiedAchievement
    {
        public string ID { get; }
        public UnifiedAchievement(string id) => ID = id;
        // Progress is kept in percent and never goes down; 100 is unlocked. Leaderboards keep the best score.
        public void Unlock(Action<bool> onComplete = null) => Report(100, onComplete);
        public void Increment(double current, double goal, Action<bool> onComplete = null) => Report(goal > 0 ? Math.Min(100, current / goal * 100) : 100, onComplete);
        /// <summary>
        /// Progress goes to a local achievements.json, where CloudOnce reports it to the platform's
        /// achievements service.
        /// </summary>
        void Report(double percent, Action<bool> onComplete)
        {
            if (!Cloud.IsSignedIn) { Cloud.Log("achievement " + ID + " not reported: not signed in"); onComplete?.Invoke(false); return; }
            if (Data.Keep("achievements.json", ID, percent) < 100 && percent >= 100) Cloud.Log("achievement unlocked: " + ID);
            onComplete?.Invoke(true);
        }
    }

    public class UnifiedLeaderboard
    {
        public string ID { get; }
        public UnifiedLeaderboard(string id) => ID = id;
        /// <summary>
        /// Scores go to a local leaderboards.json that keeps only the best, where CloudOnce submits
        /// them to the platform's leaderboard service.
        /// </summary>
        public void SubmitScore(long score, Action<bool> onComplete = null)
        {
            if (!Cloud.IsSignedIn) { Cloud.Log("score for " + ID + " not submitted: not signed in"); onComplete?.Invoke(false); return; }
            Cloud.Log("score " + score + " submitted to " + ID);
            Data.Keep("leaderboards.json", ID, score);
            onComplete?.Invoke(true);
        }
    }

    public class SyncableItem
    {
        public string ValueString { get; }
        public SyncableItem(string valueString) => ValueString = valueString;
    }

    public static class ConflictResolver
    {
        // Add replaces an earlier resolver for the key (the game registers again after an engine restart).
        public class Resolvers : Dictionary<string, Func<SyncableItem, SyncableItem, SyncableItem>>
        {
            public new void Add(string key, Func<SyncableItem, SyncableItem, SyncableItem> resolver) => this[key] = resolver;
        }
        public static readonly Resolvers CustomConflictResolvers = new Resolvers();
    }
}

namespace CloudOnce.Internal.Utils
{
    public static class CloudOnceUtils
    {
        public static string ToBase64String(this string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
        public static string FromBase64StringToString(this string s) => Encoding.UTF8.GetString(Convert.FromBase64String(s ?? ""));
    }
}
