// Stand-in for Unity's Canvas, CanvasGroup and RectTransformUtility: the UI lives in screen pixels, nothing renders.
using System;
namespace UnityEngine;
public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
public class Canvas : Behaviour
{
    public RenderMode renderMode;
    public int sortingOrder;
    [SerializeField] Camera m_Camera;
    // An overlay canvas draws straight to screen pixels, so it has no camera.
    public Camera worldCamera { get => renderMode == RenderMode.ScreenSpaceOverlay ? null : m_Camera; set => m_Camera = value; }
}
public class CanvasGroup : Behaviour
{
    public float alpha = 1;
    public bool interactable = true, blocksRaycasts = true;
}
public static class RectTransformUtility
{
    // UI world points are screen pixels already; with a camera the point is projected.
    public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
        cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
    {
        var c = new Vector3[4];
        rect.GetWorldCorners(c);
        float x0 = c[0].x, x1 = c[0].x, y0 = c[0].y, y1 = c[0].y;
        foreach (var p in c) { x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y); }
        return screenPoint.x >= x0 && screenPoint.x <= x1 && screenPoint.y >= y0 && screenPoint.y <= y1;
    }
}
