// Stand-in for Unity UI's EventSystem with its touch input module: raycasts UI graphics by their screen rectangles
// and sends pointer events to the IPointer*Handlers.
using System;
using System.Collections.Generic;
using UnityEngine.UI;
namespace UnityEngine.EventSystems;
public class EventSystem : UIBehaviour
{
    public static EventSystem current { get; set; }
    readonly Dictionary<int, PointerEventData> pointers = new();
    protected override void OnEnable() => current = this;
    protected override void OnDisable() { if (current == this) current = null; }
    public bool IsPointerOverGameObject() => IsPointerOverGameObject(-1);
    // -1 is the mouse, other ids are touch fingers.
    public bool IsPointerOverGameObject(int pointerId)
    {
        if (pointerId < 0) return Hit(Input.mousePosition) != null;
        foreach (var t in Input.touches) if (t.fingerId == pointerId) return Hit(t.position) != null;
        return false;
    }
    internal GameObject Hit(Vector2 position)
    {
        var l = new List<RaycastResult>();
        RaycastAll(new PointerEventData(this) { position = position }, l);
        return l.Count > 0 ? l[0].gameObject : null;
    }
    internal static bool Blocked(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            var g = t.GetComponent<CanvasGroup>();
            if (g != null && g.enabled && !g.blocksRaycasts) return true;
        }
        return false;
    }
    // Active, enabled raycast-target graphics under the point, of canvases with a GraphicRaycaster, topmost first:
    // higher sorting order of the root canvas, then later in the hierarchy (drawn later).
    public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
    {
        raycastResults.Clear();
        var l = new List<(int order, List<int> path, GameObject go)>();
        foreach (var g in FindObjectsOfType<Graphic>())
        {
            if (!g.raycastTarget || !g.enabled || !g.gameObject.activeInHierarchy || !(g.transform is RectTransform r)
                || !RectTransformUtility.RectangleContainsScreenPoint(r, eventData.position) || Blocked(r)) continue;
            Canvas near = null, root = null;
            for (var t = g.transform; t != null; t = t.parent)
            {
                var c = t.GetComponent<Canvas>();
                if (c != null) { near ??= c; root = c; }
            }
            if (near == null || !near.enabled) continue;
            var gr = near.GetComponent<GraphicRaycaster>();
            if (gr != null && gr.enabled) l.Add((root.sortingOrder, PointerEvents.Path(r), g.gameObject));
        }
        l.Sort((a, b) => a.order != b.order ? b.order.CompareTo(a.order) : PointerEvents.Compare(b.path, a.path));
        foreach (var x in l) raycastResults.Add(new RaycastResult { gameObject = x.go });
    }
    // Touches as StandaloneInputModule handles them: Began enters and presses, Ended/Canceled releases and exits.
    protected virtual void Update()
    {
        if (current != this) return;
        foreach (var t in Input.touches)
        {
            if (!pointers.TryGetValue(t.fingerId, out var e)) pointers[t.fingerId] = e = new PointerEventData(this) { pointerId = t.fingerId };
            e.position = t.position;
            var go = Hit(e.position);
            PointerEvents.Hover(e, go);
            if (t.phase == TouchPhase.Began) PointerEvents.Down(e, go);
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                PointerEvents.Up(e, go);
                PointerEvents.Hover(e, null);
                pointers.Remove(t.fingerId);
            }
        }
    }
}
// Event delivery as Unity's ExecuteEvents does it: to the active, enabled handlers on an object, or on its nearest
// ancestor that has one; an exception in a handler is logged.
static class PointerEvents
{
    static List<T> Handlers<T>(GameObject go)
    {
        var l = new List<T>();
        if (go != null)
            foreach (var c in go.GetComponents<Component>())
                if (c is T h && (!(c is Behaviour b) || b.enabled && go.activeInHierarchy)) l.Add(h);
        return l;
    }
    static void Execute<T>(GameObject go, Action<T> f)
    {
        foreach (var h in Handlers<T>(go))
            try { f(h); } catch (Exception x) { Debug.LogException(x); }
    }
    internal static GameObject Handler<T>(GameObject go)
    {
        for (var t = go != null ? go.transform : null; t != null; t = t.parent)
            if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
        return null;
    }
    internal static void Hover(PointerEventData e, GameObject go)
    {
        var now = new List<GameObject>();
        for (var t = go != null ? go.transform : null; t != null; t = t.parent) now.Add(t.gameObject);
        foreach (var o in e.hovered) if (!now.Contains(o)) Execute<IPointerExitHandler>(o, h => h.OnPointerExit(e));
        foreach (var o in now) if (!e.hovered.Contains(o)) Execute<IPointerEnterHandler>(o, h => h.OnPointerEnter(e));
        e.hovered = now;
        e.pointerEnter = go;
    }
    internal static void Down(PointerEventData e, GameObject go)
    {
        e.pointerPress = Handler<IPointerDownHandler>(go);
        if (e.pointerPress != null) Execute<IPointerDownHandler>(e.pointerPress, h => h.OnPointerDown(e));
        else e.pointerPress = Handler<IPointerClickHandler>(go);
    }
    // Up goes to the pressed object; click too if the release is over the same click handler.
    internal static void Up(PointerEventData e, GameObject go)
    {
        var p = e.pointerPress;
        Execute<IPointerUpHandler>(p, h => h.OnPointerUp(e));
        if (p != null && p == Handler<IPointerClickHandler>(go)) Execute<IPointerClickHandler>(p, h => h.OnPointerClick(e));
        e.pointerPress = null;
    }
    internal static List<int> Path(Transform t)
    {
        var p = new List<int>();
        for (; t != null; t = t.parent) p.Insert(0, t.GetSiblingIndex());
        return p;
    }
    // Hierarchy (drawing) order: parents before children, earlier siblings first.
    internal static int Compare(List<int> a, List<int> b)
    {
        for (int i = 0; i < a.Count && i < b.Count; i++) if (a[i] != b[i]) return a[i].CompareTo(b[i]);
        return a.Count.CompareTo(b.Count);
    }
}
