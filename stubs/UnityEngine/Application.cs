// Stand-in for the Unity engine (UnityEngine): Application (platform, data folder, quit, URLs).
using System;
using System.IO;
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => Engine.platform;
        public static string identifier => Engine.identifier;
        public static int targetFrameRate { get; set; } = -1;
        // $XDG_CONFIG_HOME (or ~/.config) /unity3d/<company>/<product>, as Unity's Linux player keeps it
        public static string persistentDataPath
        {
            get
            {
                var c = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                if (string.IsNullOrEmpty(c)) c = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config");
                // Company and product names are fixed here, unlike Unity, which takes them from
                // the project's settings.
                return Directory.CreateDirectory(Path.Combine(c, "unity3d", "DefaultCompany", "Game")).FullName;
            }
        }
        /// <summary>
        /// Unlike Unity, nothing exits here; the flag is only set.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
        public static void OpenURL(string url) { Console.Error.WriteLine("[Application] OpenURL " + url); Engine.openedUrls.Add(url); }
    }
}
