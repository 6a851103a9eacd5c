/*
 * Extension helpers that return a copy of a vector with one component replaced, offset or negated;
 * the vectors are structs, so the original is never changed. ToVector3 places a Vector2 on the XY
 * plane with z set to zero.
 */
using UnityEngine;

public static class VectorExtensions
{
    public static Vector3 withX(this Vector3 v, float x)
    {
        return new Vector3(x, v.y, v.z);
    }

    public static Vector3 withY(this Vector3 v, float y)
    {
        return new Vector3(v.x, y, v.z);
    }

    public static Vector2 withY(this Vector2 v, float y)
    {
        return new Vector2(v.x, y);
    }

    public static Vector3 withZ(this Vector3 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }

    public static Vector3 addY(this Vector3 v, float y)
    {
        return new Vector3(v.x, v.y + y, v.z);
    }

    public static Vector3 flipX(this Vector3 v)
    {
        return new Vector3(-v.x, v.y, v.z);
    }

    public static Vector3 ToVector3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }
}
