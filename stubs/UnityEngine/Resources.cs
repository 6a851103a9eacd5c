// Stand-in for the Unity engine (UnityEngine): Resources, an in-memory registry of assets by path that the scene fills.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();
        /// <summary>
        /// Extra to Unity; with a path registered twice, Load returns the first asset of the asked
        /// type.
        /// </summary>
        public static void Register(string path, Object asset) => assets.Add((path.Trim('/'), asset));
        public static Object Load(string path) => Load<Object>(path);
        public static T Load<T>(string path) where T : Object => assets.Where(a => a.path == path.Trim('/')).Select(a => a.asset).OfType<T>().FirstOrDefault();
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var p = path.Trim('/');
            return assets.Where(a => p == "" || a.path == p || a.path.StartsWith(p + "/")).Select(a => a.asset).OfType<T>().ToArray();
        }
        public static Object[] LoadAll(string path) => LoadAll<Object>(path);
    }
}
