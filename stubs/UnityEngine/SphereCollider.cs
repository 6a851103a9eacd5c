// Stand-in for the Unity engine (UnityEngine): a sphere collider.
using System;
namespace UnityEngine;
public class SphereCollider : Collider
{
    public Vector3 center;
    public float radius = 0.5f;
    Vector3 WorldCenter => transform.TransformPoint(center);
    float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); } }
    public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2 * WorldRadius));
    public override Vector3 ClosestPoint(Vector3 p) { Vector3 c = WorldCenter, d = p - c; float r = WorldRadius; return d.sqrMagnitude <= r * r ? p : c + d.normalized * r; }
    internal override bool Cast(Ray ray, out float t, out Vector3 n)
    {
        Vector3 c = WorldCenter, oc = ray.origin - c;
        float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
        t = q <= 0 || disc < 0 ? -1 : -b - MathF.Sqrt(disc);
        n = t < 0 ? default : (ray.GetPoint(t) - c) / r;
        return t >= 0;
    }
}
