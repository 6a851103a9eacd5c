// Stand-in engine extra (UnityEngine.Engine.Tap): presses and releases a UI object by name, as a finger on it would.
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine;
public static partial class Engine
{
    // The active GameObject with that name (the last in hierarchy order) gets pointer enter, down, up, click and exit,
    // each on it or on its nearest ancestor with a handler. False if there is no such object, a CanvasGroup over it
    // blocks raycasts, the UI raycast at its centre first hits something else (covered) or nothing, or nothing
    // handles the press.
    public static bool Tap(string name) => Tap(name, out _);

    public static bool Tap(string name, out bool covered)
    {
        covered = false;
        GameObject go = null;
        List<int> best = null;
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.name != name || !t.gameObject.activeInHierarchy) continue;
            var p = PointerEvents.Path(t);
            if (best == null || PointerEvents.Compare(p, best) > 0) { best = p; go = t.gameObject; }
        }
        if (go == null || EventSystem.Blocked(go.transform)) return false;
        var e = new PointerEventData(EventSystem.current) { pointerId = -1 };
        if (go.transform is RectTransform r)
        {
            var c = new Vector3[4];
            r.GetWorldCorners(c);
            e.position = new Vector2((c[0].x + c[2].x) / 2, (c[0].y + c[2].y) / 2);
        }
        var hit = EventSystem.current.Hit(e.position);
        covered = hit != null && !hit.transform.IsChildOf(go.transform);
        if (hit == null || covered) return false;
        PointerEvents.Hover(e, go);
        PointerEvents.Down(e, go);
        bool pressed = e.pointerPress != null;
        PointerEvents.Up(e, go);
        PointerEvents.Hover(e, null);
        return pressed;
    }
}
