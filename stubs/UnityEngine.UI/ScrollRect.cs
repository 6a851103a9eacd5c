// Stand-in for Unity UI's ScrollRect: the normalized position moves the content within the viewport, as Unity's does.
using UnityEngine.EventSystems;
namespace UnityEngine.UI;
/// <summary>
/// No dragging, inertia or elastic or clamped movement happens, unlike Unity's; the content moves
/// only when the position is set.
/// </summary>
public class ScrollRect : UIBehaviour
{
    public RectTransform content, viewport;
    float verticalPosition = 1;
    static void VerticalEdges(RectTransform r, out float lo, out float hi)
    {
        var c = new Vector3[4];
        r.GetWorldCorners(c);
        lo = c[0].y; hi = c[1].y;
    }
    public float verticalNormalizedPosition
    {
        get
        {
            if (content == null) return verticalPosition;
            VerticalEdges(content, out var c0, out var c1); VerticalEdges(viewport ?? (RectTransform)transform, out var v0, out var v1);
            var hidden = c1 - c0 - (v1 - v0);
            return hidden <= 0 ? (v0 > c0 ? 1 : 0) : (v0 - c0) / hidden;
        }
        set
        {
            verticalPosition = value;
            if (content == null) return;
            VerticalEdges(content, out var c0, out var c1); VerticalEdges(viewport ?? (RectTransform)transform, out var v0, out var v1);
            content.position += new Vector3(0, v0 - value * (c1 - c0 - (v1 - v0)) - c0, 0);
        }
    }
}
