// Stand-in for CloudOnce (CloudOnce): local-player sign-in, cloud variables in a local file, the "cloud" a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CloudOnce.Internal;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

namespace CloudOnce
{
    // Events come at once, in CloudOnce's order: OnSignedInChanged, OnInitializeComplete, then the cloud load's
    // OnCloudLoadComplete and OnNewCloudValues.
    public static class Cloud
    {
        public static event UnityAction OnInitializeComplete, OnSignInFailed;
        public static event UnityAction<bool> OnCloudLoadComplete, OnSignedInChanged;
        public static event UnityAction<string[]> OnNewCloudValues;
        public static bool IsSignedIn { get; private set; }
        public static GenericAchievementsWrapper Achievements { get; } = new GenericAchievementsWrapper();
        public static GenericLeaderboardsWrapper Leaderboards { get; } = new GenericLeaderboardsWrapper();
        public static ICloudStorageProvider Storage { get; } = new CloudStorage();
        static bool cloudSave;
        internal static void Log(string s) => Console.Error.WriteLine("[CloudOnce] " + s);
        public static void Initialize(bool activateCloudSave = true, bool autoSignIn = true, bool autoCloudLoad = true)
        {
            cloudSave = activateCloudSave;
            IsSignedIn = false;
            Data.Open();
            Log("initialized");
            if (autoSignIn) SignIn(autoCloudLoad, _ => OnInitializeComplete?.Invoke());
            else OnInitializeComplete?.Invoke();
        }
        /// <summary>
        /// Sign-in here always succeeds at once as a local player, and OnSignInFailed is never
        /// raised. CloudOnce instead signs in through the platform's game services asynchronously,
        /// and that sign-in can fail.
        /// </summary>
        public static void SignIn(bool autoCloudLoad = true, UnityAction<bool> callback = null)
        {
            bool was = IsSignedIn;
            IsSignedIn = true;
            if (!was) { Log("signed in: local player"); OnSignedInChanged?.Invoke(true); }
            callback?.Invoke(true);
            if (!was && autoCloudLoad) Storage.Load();
        }
        public static void SignOut()
        {
            if (!IsSignedIn) return;
            IsSignedIn = false;
            Log("signed out");
            OnSignedInChanged?.Invoke(false);
        }
        // Compares each variable's local and cloud value; a difference goes to the key's resolver (else the cloud wins).
        internal static void CloudLoad()
        {
            if (!IsSignedIn || !cloudSave) { OnCloudLoadComplete?.Invoke(false); return; }
            var changed = new List<string>();
            foreach (var key in Data.CloudKeys())
            {
                string c = File.ReadAllText(Path.Combine(Data.CloudDir, key)), l = Data.Get(key), v = c;
                if (c == l) continue;
                if (!string.IsNullOrEmpty(l) && ConflictResolver.CustomConflictResolvers.TryGetValue(key, out var r))
                    v = r(new SyncableItem(l), new SyncableItem(c)).ValueString;
                if (v == l) continue;
                Data.vars[key] = v;
                changed.Add(key);
            }
            Data.Write(false);
            Log("cloud load: " + (changed.Count == 0 ? "no changes" : "new " + string.Join(", ", changed)));
            OnCloudLoadComplete?.Invoke(true);
            if (changed.Count > 0) OnNewCloudValues?.Invoke(changed.ToArray());
        }
        class CloudStorage : ICloudStorageProvider
        {
            public void Save() => Data.Write(IsSignedIn && cloudSave);
            public void Load() => CloudLoad();
            public void DeleteAll()
            {
                Data.vars.Clear();
                if (File.Exists(Data.LocalPath)) File.Delete(Data.LocalPath);
                if (IsSignedIn) foreach (var k in Data.CloudKeys()) File.Delete(Path.Combine(Data.CloudDir, k));
                Log("deleted all cloud variables");
            }
        }
    }

    public interface ICloudStorageProvider { void Save(); void Load(); void DeleteAll(); }

    // Local values: persistentDataPath/CloudOnceLocal.json. Cloud copy: one file per variable in persistentDataPath/CloudOnceCloud.
    internal static class Data
    {
        internal static Dictionary<string, string> vars;
        internal static string LocalPath => Path.Combine(Application.persistentDataPath, "CloudOnceLocal.json");
        internal static string CloudDir => Path.Combine(Application.persistentDataPath, "CloudOnceCloud");
        internal static void Open() => vars = File.Exists(LocalPath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(LocalPath)) : new Dictionary<string, string>();
        internal static string Get(string key) { if (vars == null) Open(); return vars.TryGetValue(key, out var v) ? v : ""; }
        internal static void Set(string key, string value) { if (vars == null) Open(); vars[key] = value; }
        internal static IEnumerable<string> CloudKeys() => Directory.Exists(CloudDir) ? Directory.GetFiles(CloudDir).Select(Path.GetFileName).Where(k => !k.EndsWith(".json")).ToArray() : new string[0];
        internal static void Write(bool toCloud)
        {
            if (vars == null) Open();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(LocalPath, JsonConvert.SerializeObject(vars));
            if (!toCloud) return;
            Directory.CreateDirectory(CloudDir);
            foreach (var kv in vars) File.WriteAllText(Path.Combine(CloudDir, kv.Key), kv.Value);
            Cloud.Log("saved to cloud: " + string.Join(", ", vars.Keys));
        }
        // Achievement progress (percent) and best scores, kept in the cloud folder.
        internal static Dictionary<string, double> Scores(string file)
        {
            var p = Path.Combine(CloudDir, file);
            return File.Exists(p) ? JsonConvert.DeserializeObject<Dictionary<string, double>>(File.ReadAllText(p)) : new Dictionary<string, double>();
        }
        internal static double Keep(string file, string id, double value)
        {
            var d = Scores(file);
            d.TryGetValue(id, out var old);
            d[id] = Math.Max(old, value);
            Directory.CreateDirectory(CloudDir);
            File.WriteAllText(Path.Combine(CloudDir, file), JsonConvert.SerializeObject(d));
            return old;
        }
    }

    public class GenericAchievementsWrapper
    {
        /// <summary>
        /// Only logs the stored progress, where CloudOnce opens the platform's native achievements
        /// screen.
        /// </summary>
        public void ShowOverlay()
        {
            Cloud.Log("achievements overlay:");
            foreach (var kv in Data.Scores("achievements.json")) Cloud.Log($"  {kv.Key} {kv.Value:0.#}%{(kv.Value >= 100 ? " unlocked" : "")}");
        }
    }

    public class GenericLeaderboardsWrapper
    {
        /// <summary>
        /// Only logs the stored best scores, where CloudOnce opens the platform's native
        /// leaderboard screen.
        /// </summary>
        public void ShowOverlay(string id = "")
        {
            Cloud.Log("leaderboards overlay:");
            foreach (var kv in Data.Scores("leaderboards.json")) if (string.IsNullOrEmpty(id) || id == kv.Key) Cloud.Log($"  {kv.Key} best {kv.Value}");
        }
    }

    // The plugin's generated classes with the ids the game uses.
    public static class CloudVariables
    {
        public static string PlayerProfile { get => Data.Get("PlayerProfile"); set => Data.Set("PlayerProfile", value); }
    }

    public static class Achievements
    {
        public static UnifiedAchievement DISTANCE50 { get; } = new UnifiedAchievement("DISTANCE50");
        public static UnifiedAchievement DISTANCE200 { get; } = new UnifiedAchievement("DISTANCE200");
        public static UnifiedAchievement DISTANCE500 { get; } = new UnifiedAchievement("DISTANCE500");
        public static UnifiedAchievement DISTANCE2000 { get; } = new UnifiedAchievement("DISTANCE2000");
        public static UnifiedAchievement POOP100 { get; } = new UnifiedAchievement("POOP100");
        public static UnifiedAchievement COCKROACH100 { get; } = new UnifiedAchievement("COCKROACH100");
        public static UnifiedAchievement SHOES10 { get; } = new UnifiedAchievement("SHOES10");
        public static UnifiedAchievement SHOES20 { get; } = new UnifiedAchievement("SHOES20");
        public static UnifiedAchievement SKINS10 { get; } = new UnifiedAchievement("SKINS10");
        public static UnifiedAchievement SKINS20 { get; } = new UnifiedAchievement("SKINS20");
    }

    public static class Leaderboards
    {
        public static UnifiedLeaderboard DISTANCE { get; } = new UnifiedLeaderboard("DISTANCE");
    }
}
