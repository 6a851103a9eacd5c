// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in persistentDataPath/playerprefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        /// <summary>
        /// Prefs are read from disk only when this runs and stay in memory until Save writes them,
        /// whereas Unity loads them on its own.
        /// </summary>
        internal static void Load()
        {
            prefs = new Dictionary<string, object>();
            if (!System.IO.File.Exists(File)) return;
            foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)))
                prefs[kv.Key] = kv.Value is long l ? (int)l : kv.Value is double d ? (float)d : kv.Value?.ToString();
        }
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(prefs, Formatting.Indented));
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
    }
}
