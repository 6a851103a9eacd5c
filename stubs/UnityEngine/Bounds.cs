// Stand-in for the Unity engine (UnityEngine): Unity's axis-aligned bounding box.
using System;
namespace UnityEngine;
[Serializable]
public struct Bounds
{
    /// <summary>
    /// Unlike Unity's Bounds, this struct has no Expand, SqrDistance or equality operators.
    /// </summary>
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
    public Vector3 size { get => extents * 2; set => extents = value / 2; }
    public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
    public Vector3 max { get => center + extents; set => SetMinMax(min, value); }
    public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) / 2; center = min + extents; }
    public void Encapsulate(Vector3 p) => SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
    public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
    public bool Contains(Vector3 p) => ClosestPoint(p) == p;
    public bool Intersects(Bounds o) { Vector3 a = min, b = max, c = o.min, d = o.max; return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z; }
    public Vector3 ClosestPoint(Vector3 p) => Vector3.Max(min, Vector3.Min(max, p));
    public bool IntersectRay(Ray ray) => IntersectRay(ray, out _, out _);
    public bool IntersectRay(Ray ray, out float distance) => IntersectRay(ray, out distance, out _);
    // slab test; face = 2 * axis (+1 when entering through the max side), -1 if the ray starts inside
    internal bool IntersectRay(Ray ray, out float distance, out int face)
    {
        float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
        Vector3 a = min, b = max;
        distance = 0; face = -1;
        for (int i = 0; i < 3; i++)
        {
            float o = ray.origin[i], d = ray.direction[i], n = (a[i] - o) / d, f = (b[i] - o) / d;
            if (d == 0) { if (o < a[i] || o > b[i]) return false; continue; }
            if (n > f) (n, f) = (f, n);
            if (n > t0) { t0 = n; face = i * 2 + (d < 0 ? 1 : 0); }
            t1 = MathF.Min(t1, f);
        }
        if (t0 > t1 || t1 < 0) return false;
        if (t0 < 0) face = -1; else distance = t0;
        return true;
    }
}
