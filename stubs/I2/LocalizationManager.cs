// Stand-in for I2 Localization (I2.Loc): terms and translations read from Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    // The data file: {"languages":["English",...],"codes":["en",...],"terms":{"Term":["English text",...]}}
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();
        public static event OnLocalizeCallback OnLocalizeEvent;
        class Data { public List<string> languages = new List<string>(), codes = new List<string>(); public Dictionary<string, string[]> terms = new Dictionary<string, string[]>(); }
        static Data data;
        static int current = -1;
        static readonly HashSet<string> missing = new HashSet<string>();
        // The app starts again with the data and the language read afresh, and no listeners.
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() { data = null; OnLocalizeEvent = null; missing.Clear(); }
        static Data LoadedData
        {
            get
            {
                if (data != null) return data;
                var path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.json");
                data = File.Exists(path) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(path)) : new Data();
                // The chosen language is remembered as I2 does, else the first one is used.
                current = Math.Max(0, data.languages.IndexOf(PlayerPrefs.GetString("I2 Language", "")));
                return data;
            }
        }
        public static string CurrentLanguage
        {
            get => LoadedData.languages.Count > 0 ? LoadedData.languages[current] : "";
            set => Select(LoadedData.languages.IndexOf(value));
        }
        public static string CurrentLanguageCode
        {
            get => LoadedData.codes.Count > current && current >= 0 ? LoadedData.codes[current] : "";
            set => Select(LoadedData.codes.IndexOf(value));
        }
        static void Select(int i)
        {
            if (i < 0 || i == current) return;
            current = i;
            PlayerPrefs.SetString("I2 Language", LoadedData.languages[i]);
            Console.Error.WriteLine("[I2] language " + LoadedData.languages[i]);
            OnLocalizeEvent?.Invoke();
        }
        // A term missing from the data gives "" (logged); an empty translation falls back to the first language.
        public static string GetTranslation(string Term)
        {
            if (Term == null || !LoadedData.terms.TryGetValue(Term, out var t))
            {
                if (missing.Add(Term ?? "")) Console.Error.WriteLine("[I2] missing term " + Term);
                return "";
            }
            var s = current < t.Length ? t[current] : null;
            return string.IsNullOrEmpty(s) && t.Length > 0 ? t[0] : s;
        }
        // The object named by the term's translation (or by the term itself) among the assets registered with Resources.
        public static T GetTranslatedObject<T>(string Term, Localize optionalLocComp = null) where T : UnityEngine.Object
        {
            var name = Term != null && LoadedData.terms.ContainsKey(Term) ? GetTranslation(Term) : Term;
            return string.IsNullOrEmpty(name) ? null : Resources.Load<T>(name);
        }
    }

    public class LanguageSource : MonoBehaviour { }

    // Puts the translation of its term into the TMP text on its GameObject, again on each language change.
    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm;
        public string Term { get => mTerm; set { mTerm = value; OnLocalize(); } }
        public void SetTerm(string primary) => Term = primary;
        void OnEnable() { LocalizationManager.OnLocalizeEvent += OnLocalize; OnLocalize(); }
        void OnDisable() => LocalizationManager.OnLocalizeEvent -= OnLocalize;
        public void OnLocalize()
        {
            var text = GetComponent<TMPro.TMP_Text>();
            if (text != null && !string.IsNullOrEmpty(mTerm)) text.text = LocalizationManager.GetTranslation(mTerm);
        }
    }
}
