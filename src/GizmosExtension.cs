using UnityEngine;

public static class GizmosExtension
{
    // A cross of the given size, drawn with debug lines (no gizmos are drawn headless).
    public static void DrawPoint(Vector3 position, float scale)
    {
        DebugExtension.DrawPoint(position, scale, Color.white, 0f);
    }
}
