// Stand-in for the Unity engine (UnityEngine): RectTransform, the UI rectangle in screen pixels.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    // localPosition is the one source of truth; anchoredPosition is the pivot's offset from the anchor reference point.
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(.5f, .5f), m_AnchorMax = new Vector2(.5f, .5f), m_Pivot = new Vector2(.5f, .5f), m_SizeDelta = new Vector2(100, 100);
        // changing the layout keeps the anchored positions of this rectangle and those below it, as Unity does
        void Keep(Action a)
        {
            var l = new List<(RectTransform, Vector2)>();
            void Add(Transform t) { if (t is RectTransform r) l.Add((r, r.anchoredPosition)); foreach (var c in t.m_Children) Add(c); }
            Add(this);
            a();
            foreach (var (r, p) in l) r.anchoredPosition = p;
        }
        public Vector2 anchorMin { get => m_AnchorMin; set => Keep(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Keep(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => Keep(() => m_Pivot = value); }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Keep(() => m_SizeDelta = value); }
        // a rectangle not under another one (a canvas root) covers the screen
        Vector2 Size => m_Parent is RectTransform p ? p.Size * (m_AnchorMax - m_AnchorMin) + m_SizeDelta : new Vector2(Screen.width, Screen.height);
        public Rect rect { get { var s = Size; return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y); } }
        Vector2 AnchorRef
        {
            get
            {
                if (!(m_Parent is RectTransform p)) return default;
                var r = p.rect;
                return new Vector2(r.x + r.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x), r.y + r.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)m_Pos - AnchorRef;
            set { var a = AnchorRef + value; m_Pos = new Vector3(a.x, a.y, m_Pos.z); }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - m_SizeDelta * m_Pivot;
            set { var d = value - offsetMin; sizeDelta = m_SizeDelta - d; anchoredPosition += d * (Vector2.one - m_Pivot); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + m_SizeDelta * (Vector2.one - m_Pivot);
            set { var d = value - offsetMax; sizeDelta = m_SizeDelta + d; anchoredPosition += d * m_Pivot; }
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
        }
    }
}
