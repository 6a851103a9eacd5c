using UnityEngine;

// Debug logging and debug lines; no effect on the game.
public static class DebugExtension
{
    public static void Blip()
    {
        var method = new System.Diagnostics.StackFrame(1).GetMethod();
        Debug.Log("Blip " + method?.DeclaringType?.Name + "." + method?.Name);
    }

    public static void Blip(this string message)
    {
        Debug.Log(message);
    }

    public static void Blip(Object context, string message, Color color)
    {
        Debug.Log(context != null ? context.name + ": " + message : message);
    }

    public static void DrawBounds(Bounds bounds, Color color, float duration)
    {
        // Each of the 8 corners is joined to the corners that differ from it on one axis.
        for (int i = 0; i < 8; i++)
            for (int axis = 1; axis < 8; axis <<= 1)
                if ((i & axis) == 0)
                    Debug.DrawLine(Corner(bounds, i), Corner(bounds, i | axis), color, duration);
    }

    static Vector3 Corner(Bounds b, int i)
    {
        return new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z);
    }

    public static void DrawPoint(Vector3 position, float scale, Color color, float duration)
    {
        float half = scale / 2f;
        Debug.DrawLine(position - Vector3.right * half, position + Vector3.right * half, color, duration);
        Debug.DrawLine(position - Vector3.up * half, position + Vector3.up * half, color, duration);
        Debug.DrawLine(position - Vector3.forward * half, position + Vector3.forward * half, color, duration);
    }

    // A ray of the given length with a cross of the given size at its origin.
    public static void DrawRay(Ray ray, float size, float length, Color color, float duration)
    {
        DrawPoint(ray.origin, size, color, duration);
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * length, color, duration);
    }
}
