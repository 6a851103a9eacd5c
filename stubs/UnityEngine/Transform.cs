// Stand-in for the Unity engine (UnityEngine): Transform, the position, rotation and scale hierarchy.
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_Pos, m_Scale = Vector3.one;
        internal Quaternion m_Rot = Quaternion.identity;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal static readonly List<Transform> roots = new List<Transform>(); // scene roots in order
        internal Transform() { }
        // a root RectTransform is a screen-space canvas: its origin is the centre of the screen
        Vector3 RootOffset => m_Parent is null && this is RectTransform ? new Vector3(Screen.width * .5f, Screen.height * .5f, 0) : default;
        public Vector3 localPosition { get => m_Pos; set => m_Pos = value; }
        public Quaternion localRotation { get => m_Rot; set => m_Rot = value; }
        public Vector3 localScale { get => m_Scale; set => m_Scale = value; }
        public Vector3 localEulerAngles { get => m_Rot.eulerAngles; set => m_Rot = Quaternion.Euler(value); }
        public Vector3 position { get => TransformPoint(default); set => m_Pos = m_Parent is null ? value - RootOffset : m_Parent.InverseTransformPoint(value); }
        public Quaternion rotation { get => m_Parent is null ? m_Rot : m_Parent.rotation * m_Rot; set => m_Rot = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Multiplies the local scales down the parent chain and ignores rotation, unlike Unity,
        /// whose lossyScale comes from the world matrix, so the two differ under rotated parents
        /// with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => m_Parent is null ? m_Scale : Vector3.Scale(m_Parent.lossyScale, m_Scale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        static Vector3 Div(Vector3 v, Vector3 s) => new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        public Vector3 TransformPoint(Vector3 p) { var v = m_Rot * Vector3.Scale(m_Scale, p) + m_Pos; return m_Parent is null ? v + RootOffset : m_Parent.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(m_Rot) * ((m_Parent is null ? p - RootOffset : m_Parent.InverseTransformPoint(p)) - m_Pos), m_Scale);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) { v = m_Rot * Vector3.Scale(m_Scale, v); return m_Parent is null ? v : m_Parent.TransformVector(v); }
        public Vector3 InverseTransformVector(Vector3 v) => Div(Quaternion.Inverse(m_Rot) * (m_Parent is null ? v : m_Parent.InverseTransformVector(v)), m_Scale);
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => Rotate(Quaternion.AngleAxis(angle, axis), relativeTo);
        void Rotate(Quaternion q, Space s) { if (s == Space.Self) m_Rot = m_Rot * q; else rotation = q * rotation; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp); }
        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.m_Parent is not null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent) || p is not null && p.IsChildOf(this)) return;
            Vector3 wp = position, ws = lossyScale; var wr = rotation;
            var rt = this as RectTransform; var ap = rt is null ? default : rt.anchoredPosition;
            bool was = gameObject.activeInHierarchy;
            (m_Parent?.m_Children ?? roots).Remove(this);
            m_Parent = p;
            (p?.m_Children ?? roots).Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; m_Scale = p is null ? ws : Div(ws, p.lossyScale); }
            else if (rt is not null) rt.anchoredPosition = ap;
            bool now = gameObject.activeInHierarchy;
            if (now && !was) Engine.Activate(gameObject); else if (was && !now) Engine.Deactivate(gameObject);
        }
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null); }
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public bool IsChildOf(Transform p) { for (var t = this; t is not null; t = t.m_Parent) if (ReferenceEquals(t, p)) return true; return false; }
        List<Transform> Siblings => m_Parent?.m_Children ?? roots;
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index) { var s = Siblings; s.Remove(this); s.Insert(System.Math.Clamp(index, 0, s.Count), this); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }
}
