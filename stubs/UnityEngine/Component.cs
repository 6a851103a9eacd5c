// Stand-in for the Unity engine (UnityEngine): Component, the base of everything attached to a GameObject.
using System;
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GO;
        public GameObject gameObject => m_GO;
        public Transform transform => m_GO?.transform;
        internal override string GetName() => m_GO?.name;
        internal override void SetName(string v) => m_GO.name = v;
        public string tag { get => m_GO.tag; set => m_GO.tag = value; }
        public bool CompareTag(string tag) => m_GO.tag == tag;
        public T GetComponent<T>() => m_GO.GetComponent<T>();
        public Component GetComponent(Type type) => m_GO.GetComponent(type);
        public T[] GetComponents<T>() => m_GO.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GO.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GO.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GO.GetComponentInParent<T>();
    }
}
