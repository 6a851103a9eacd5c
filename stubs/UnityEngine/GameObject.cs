// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, Find).
using System;
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool m_Active = true;
        public int layer;
        public string tag = "Untagged";
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
            Transform.roots.Add(transform);
            Engine.objects.Add(this);
        }
        public Transform transform => (Transform)comps[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy { get { for (var t = transform; t is not null; t = t.m_Parent) if (!t.gameObject.m_Active) return false; return true; } }
        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (activeInHierarchy != was) { if (value) Engine.Activate(this); else Engine.Deactivate(this); }
        }
        public bool CompareTag(string tag) => this.tag == tag;
        // a prefab is kept under the inactive "Prefabs" root: it is an asset, not a scene object
        internal bool IsPrefabAsset() { var r = transform.root.gameObject; return !r.m_Active && r.name == "Prefabs"; }
        internal void Attach(Component c)
        {
            c.m_GO = this;
            comps.Add(c);
            if (c is MonoBehaviour b) Engine.Add(b);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform r) return r;
                var o = transform; var n = new RectTransform { m_GO = this, m_Pos = o.m_Pos, m_Rot = o.m_Rot, m_Scale = o.m_Scale, m_Parent = o.m_Parent };
                var list = o.m_Parent?.m_Children ?? Transform.roots;
                list[list.IndexOf(o)] = n;
                n.m_Children.AddRange(o.m_Children);
                foreach (var ch in n.m_Children) ch.m_Parent = n;
                comps[0] = n; o.m_Dead = true;
                return n;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = (Component)New(type);
            Attach(c);
            if (c is MonoBehaviour b && !Engine.loading && activeInHierarchy) Engine.Wake(b);
            return c;
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        // "inactive" is judged from this object down, so that prefabs answer as assets do
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
        void Collect<T>(List<T> l, bool all)
        {
            if (!all && !m_Active) return;
            l.AddRange(comps.OfType<T>());
            foreach (var t in transform.m_Children) t.gameObject.Collect(l, all);
        }
        /// <summary>
        /// Inactive objects are searched too: Unity's GetComponentInParent&lt;T&gt;() skips
        /// components on inactive GameObjects unless includeInactive is passed.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.m_Parent) if (t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
        public static GameObject Find(string name)
        {
            if (name.Contains('/')) { var p = name.TrimStart('/').Split('/', 2); return Transform.roots.FirstOrDefault(r => r.name == p[0] && r.gameObject.activeInHierarchy)?.Find(p[1])?.gameObject; }
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// A tag that is not defined gives null here, and an empty array from
        /// FindGameObjectsWithTag, unlike Unity, which throws a UnityException for a tag missing
        /// from the tag manager.
        /// </summary>
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
