// Stand-in for the Unity engine (UnityEngine): the player loop and the entry points of the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
namespace UnityEngine
{
    public static partial class Engine
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string identifier = "com.DefaultCompany.Game";
        public static string deviceModel = "PC";
        public static List<string> openedUrls = new List<string>();
        public static bool quitRequested { get; internal set; }
        internal static readonly List<GameObject> objects = new List<GameObject>();          // creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // script order, then creation
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour o, string m, float t)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object o, float t)> doomed = new List<(Object, float)>();
        internal static bool loading; // inside LoadScene's build: nothing wakes yet
        static bool sceneLoaded;

        public static void Start()
        {
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); Transform.roots.Clear();
            Resources.assets.Clear(); openedUrls.Clear();
            quitRequested = false; loading = sceneLoaded = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Load();
            RunInit(false);
        }
        public static void LoadScene(Action build)
        {
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var b in behaviours.ToArray()) Wake(b); // in script order, then creation order
            Time.timeSinceLevelLoad = 0;
            if (!sceneLoaded) { sceneLoaded = true; RunInit(true); }
        }
        /// <summary>
        /// Unlike Unity's player loop, no FixedUpdate or physics step runs here, and time advances
        /// by whatever step the caller passes rather than by the wall clock.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Step(deltaTime);
            Input.Step();
            foreach (var b in behaviours.ToArray())
                if (!b.m_Started && b.m_Awoken && !b.m_Dead && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    if (Call(b, MessagesOf(b.GetType()).Start) is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in behaviours.ToArray()) if (b.m_Started && MessagesOf(b.GetType()).Update is MethodInfo u && !b.m_Dead && b.isActiveAndEnabled) Call(b, u);
            Routines(false);
            Animator.Step();
            foreach (var i in invokes.ToArray())
                if (i.t <= Time.time && invokes.Remove(i) && !i.o.m_Dead) Call(i.o, Find(i.o.GetType(), i.m));
            foreach (var b in behaviours.ToArray()) if (b.m_Started && MessagesOf(b.GetType()).LateUpdate is MethodInfo u && !b.m_Dead && b.isActiveAndEnabled) Call(b, u);
            Routines(true);
            foreach (var d in doomed.ToArray()) if (d.t <= Time.time && doomed.Remove(d)) Kill(d.o);
        }
        public static void TouchDown(int fingerId, Vector2 screenPos) => Input.queue.Add((fingerId, 0, screenPos));
        public static void TouchMove(int fingerId, Vector2 screenPos) => Input.queue.Add((fingerId, 1, screenPos));
        public static void TouchUp(int fingerId) => Input.queue.Add((fingerId, 2, default));
        public static void KeyDown(KeyCode key) => Input.queue.Add(((int)key, 3, default));
        public static void SetTilt(float degrees) => Input.gyro.attitude = Quaternion.Euler(0, 0, degrees);
        public static void SetPaused(bool paused)
        {
            foreach (var b in behaviours.ToArray()) if (b.m_Awoken && !b.m_Dead && b.gameObject.activeInHierarchy) Call(b, MessagesOf(b.GetType()).Pause, paused);
            if (paused) PlayerPrefs.Save();
        }
        public static void Shutdown()
        {
            foreach (var b in behaviours.ToArray()) if (b.m_Awoken && !b.m_Dead && b.gameObject.activeInHierarchy) Call(b, MessagesOf(b.GetType()).Quit);
            foreach (var t in Transform.roots.ToArray()) Kill(t.gameObject);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Every load type but AfterSceneLoad runs here in one pass, in reflection order, unlike
        /// Unity, which runs each load type at its own stage before the first scene.
        /// </summary>
        static void RunInit(bool afterScene)
        {
            var me = typeof(Engine).Assembly;
            var alc = AssemblyLoadContext.GetLoadContext(me);
            // the host's game assembly may not be loaded yet: load what the entry assembly references
            if (alc == AssemblyLoadContext.Default && Assembly.GetEntryAssembly() is Assembly entry)
                foreach (var r in entry.GetReferencedAssemblies()) try { alc.LoadFromAssemblyName(r); } catch { }
            foreach (var a in alc.Assemblies.ToArray())
            {
                if (a != me && !a.GetReferencedAssemblies().Any(r => r.Name == me.GetName().Name)) continue;
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in ts)
                    if (!t.ContainsGenericParameters)
                        foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is { } at && (at.loadType == RuntimeInitializeLoadType.AfterSceneLoad) == afterScene) Call(null, m);
            }
        }

        internal sealed class Messages { internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, Pause, Quit; internal int order; }
        static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();
        internal static Messages MessagesOf(Type t)
        {
            if (messages.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"), Update = Find(t, "Update"),
                LateUpdate = Find(t, "LateUpdate"), OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
                Pause = Find(t, "OnApplicationPause", typeof(bool)), Quit = Find(t, "OnApplicationQuit")
            };
            // [ScriptOrder(n)] is the game's attribute: found by name
            foreach (var a in t.GetCustomAttributes(true)) if (a.GetType().Name == "ScriptOrderAttribute") m.order = (int)a.GetType().GetField("order").GetValue(a);
            return messages[t] = m;
        }
        // the most derived instance method of that name (public or not) declared by the script's own classes
        internal static MethodInfo Find(Type t, string name, params Type[] args)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                if (t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null) is MethodInfo m) return m;
            return null;
        }
        internal static object Call(object o, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(o, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        internal static void Add(MonoBehaviour b)
        {
            int o = MessagesOf(b.GetType()).order, i = behaviours.Count;
            while (i > 0 && MessagesOf(behaviours[i - 1].GetType()).order > o) i--;
            behaviours.Insert(i, b);
        }
        internal static void Wake(MonoBehaviour b)
        {
            if (b.m_Dead || !b.gameObject.activeInHierarchy) return;
            if (!b.m_Awoken) { b.m_Awoken = true; Call(b, MessagesOf(b.GetType()).Awake); }
            if (b.m_Enabled && !b.m_Live && !b.m_Dead && b.gameObject.activeInHierarchy) { b.m_Live = true; Call(b, MessagesOf(b.GetType()).OnEnable); }
        }
        static void Disable(MonoBehaviour b) { if (b.m_Live) { b.m_Live = false; Call(b, MessagesOf(b.GetType()).OnDisable); } }
        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.m_Enabled) Disable(b);
            else if (b.m_Awoken) Wake(b);
        }
        internal static void Activate(GameObject g)
        {
            if (loading) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) Wake(b);
            foreach (var t in g.transform.m_Children.ToArray()) if (t.gameObject.m_Active) Activate(t.gameObject);
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) { StopAll(b); Disable(b); }
            foreach (var t in g.transform.m_Children.ToArray()) if (t.gameObject.m_Active) Deactivate(t.gameObject);
        }
        internal static void Kill(Object o)
        {
            if (o.m_Dead) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                KillTree(g);
                (g.transform.m_Parent?.m_Children ?? Transform.roots).Remove(g.transform);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b); Forget(b); }
                c.m_GO.comps.Remove(c);
                c.m_Dead = true;
            }
            else o.m_Dead = true;
        }
        static void KillTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) Forget(b);
            foreach (var t in g.transform.m_Children.ToArray()) KillTree(t.gameObject);
            foreach (var c in g.comps) c.m_Dead = true;
            g.m_Dead = true;
            objects.Remove(g);
        }
        static void Forget(MonoBehaviour b)
        {
            StopAll(b);
            invokes.RemoveAll(i => ReferenceEquals(i.o, b));
            if (b.m_Awoken) Call(b, MessagesOf(b.GetType()).OnDestroy);
            behaviours.Remove(b);
        }

        internal static Coroutine Run(MonoBehaviour b, IEnumerator e, string name)
        {
            if (e == null) { Debug.LogError("Coroutine is null"); return null; }
            if (!b.gameObject.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the the game object '{b.name}' is inactive!"); return null; }
            var c = new Coroutine { owner = b, root = e, name = name };
            c.stack.Push(e);
            routines.Add(c);
            Step(c);
            return c;
        }
        // runs the coroutine to its next wait; a yielded IEnumerator (or custom instruction) runs nested
        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); Stop(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Stop(c); // whoever waits on this coroutine goes on at once
                    foreach (var r in routines.ToArray()) if (r.wait == c && !r.done) Step(r);
                    return;
                }
                var y = e.Current;
                if (y is IEnumerator n) { c.stack.Push(n); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                return;
            }
        }
        static void Routines(bool endOfFrame)
        {
            foreach (var c in routines.ToArray())
            {
                if (c.done) continue;
                var w = c.wait;
                if (w is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (w is Coroutine o ? o.done : c.frame < Time.frameCount && (!(w is WaitForSeconds) || Time.time >= c.until))) Step(c);
            }
        }
        internal static void Stop(Coroutine c) { c.done = true; routines.Remove(c); }
        internal static void StopAll(MonoBehaviour b, Func<Coroutine, bool> which = null)
        {
            foreach (var c in routines.ToArray()) if (ReferenceEquals(c.owner, b) && (which == null || which(c))) Stop(c);
        }
    }
}
