// Stand-in for the Unity engine (UnityEngine): the base of engine objects (fake null, Destroy, Instantiate, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    public class Object
    {
        static int ids;
        readonly int id = ++ids;
        string _name = "";
        internal bool m_Dead;
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string v) => _name = v;
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override string ToString() => $"{name} ({GetType().FullName})";
        static bool Dead(Object o) => o is null || o.m_Dead;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public static void Destroy(Object obj, float t = 0f) { if (!Dead(obj)) Engine.doomed.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (!Dead(obj)) Engine.Kill(obj); }
        /// <summary>
        /// Does nothing in this stub; Unity moves the object to a scene that is kept when other
        /// scenes load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var r = new List<T>();
            // Only GameObjects from Engine.objects and their components are searched, so other
            // loaded objects such as ScriptableObject instances are never found, unlike Unity.
            foreach (var g in Engine.objects)
            {
                if (includeInactive ? g.IsPrefabAsset() : !g.activeInHierarchy) continue;
                if (g is T t) r.Add(t);
                foreach (var c in g.comps) if (c is T u) r.Add(u);
            }
            return r.ToArray();
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, (position, rotation));

        static Object Clone(Object o, Transform parent, bool stays, (Vector3 p, Quaternion r)? at)
        {
            if (Dead(o)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var src = o as GameObject ?? (o as Component)?.gameObject;
            if (src is null)
            {
                var c = (Object)New(o.GetType());
                map[o] = c;
                CopyFields(o, c, map);
                c.name = o.name + "(Clone)";
                return c;
            }
            var pairs = new List<(Component, Component)>();
            var g = Dup(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            g.name = src.name + "(Clone)";
            g.m_Active = false;
            Transform s = src.transform, t = g.transform;
            if (parent is null) Transform.roots.Add(t); else t.SetParent(parent, false);
            if (at.HasValue) { t.position = at.Value.p; t.rotation = at.Value.r; }
            else if (stays || parent is null) { t.position = s.position; t.rotation = s.rotation; }
            else if (s is RectTransform sr) ((RectTransform)t).anchoredPosition = sr.anchoredPosition;
            g.m_Active = src.m_Active;
            if (g.activeInHierarchy) Engine.Activate(g);
            return (Object)map[o];
        }
        static GameObject Dup(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, s.transform is RectTransform) { layer = s.layer, tag = s.tag, m_Active = s.m_Active };
            Transform.roots.Remove(g.transform);
            map[s] = g;
            Transform st = s.transform, t = g.transform;
            map[st] = t;
            t.m_Pos = st.m_Pos; t.m_Rot = st.m_Rot; t.m_Scale = st.m_Scale;
            if (st is RectTransform a && t is RectTransform b) { b.m_AnchorMin = a.m_AnchorMin; b.m_AnchorMax = a.m_AnchorMax; b.m_Pivot = a.m_Pivot; b.m_SizeDelta = a.m_SizeDelta; }
            foreach (var c in s.comps.Skip(1))
            {
                var n = (Component)New(c.GetType());
                if (c is Behaviour cb) ((Behaviour)n).m_Enabled = cb.m_Enabled;
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in st.m_Children)
            {
                var k = Dup(ch.gameObject, map, pairs).transform;
                k.m_Parent = t;
                t.m_Children.Add(k);
            }
            return g;
        }
        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Unity's serialization rules, shared by Instantiate and JsonUtility.
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject), typeof(ScriptableObject), typeof(object), typeof(ValueType) };
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static bool Stub(Type t) => t.Assembly == typeof(Object).Assembly;
        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || (t.Namespace ?? "").StartsWith("System")) return false;
            return Stub(t) || t.IsSerializable;
        }
        // Instance fields that Unity would serialize (all fields for the stand-ins' own types).
        internal static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var x = t; x != null && !core.Contains(x); x = x.BaseType)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Stub(x) || !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType)) l.Add(f);
            return fieldCache[t] = l.ToArray();
        }
        static readonly object Skip = new object();
        static void CopyFields(object a, object b, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(a.GetType()))
            {
                var v = Copy(f.GetValue(a), map, depth);
                if (v != Skip) f.SetValue(b, v);
            }
        }
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null || v is string || v is Pointer) return v;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum) return v;
            if (depth > 10) return Skip;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object xo && map.TryGetValue(xo, out var n) ? Delegate.CreateDelegate(t, n, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map, depth + 1); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { var e = Copy(x, map, depth + 1); r.Add(e == Skip ? null : e); }
                return r;
            }
            if ((t.Namespace ?? "").StartsWith("System")) return Skip;
            if (t.IsValueType) { CopyFields(v, v, map, depth + 1); return v; }
            if (!t.IsSerializable) return v;
            var c = New(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
