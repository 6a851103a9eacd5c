// Stand-in for Unity UI's layout (VerticalLayoutGroup, LayoutRebuilder, RectOffset): children stacked top down, keeping their sizes.
namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : EventSystems.UIBehaviour
    {
        public float spacing;
        public RectOffset padding = new RectOffset();
    }
    public static class LayoutRebuilder
    {
        // An enabled vertical group puts its active children one under the other from its top-left corner,
        // anchored there as Unity's layout groups anchor them.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            var g = layoutRoot.GetComponent<VerticalLayoutGroup>();
            if (g == null || !g.enabled || !g.gameObject.activeInHierarchy) return;
            float y = g.padding.top;
            for (int i = 0; i < layoutRoot.childCount; i++)
            {
                if (!(layoutRoot.GetChild(i) is RectTransform c) || !c.gameObject.activeSelf) continue;
                float w = c.rect.width, h = c.rect.height;
                c.anchorMin = c.anchorMax = new Vector2(0, 1);
                c.sizeDelta = new Vector2(w, h);
                c.anchoredPosition = new Vector2(g.padding.left + w * c.pivot.x, -y - h * (1 - c.pivot.y));
                y += h + g.spacing;
            }
        }
    }
}
