// Stand-in for the Unity engine (UnityEngine): physics queries over the active, enabled colliders (no simulation).
using System.Collections.Generic;
using Q = UnityEngine.QueryTriggerInteraction;
namespace UnityEngine;
public static class Physics
{
    public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
    const int D = DefaultRaycastLayers;
    const float I = Mathf.Infinity;
    const Q G = Q.UseGlobal;
    public static bool queriesHitTriggers = true;
    static List<Collider> All(int mask, Q q)
    {
        var r = new List<Collider>();
        bool trig = q == Q.Collide || q == G && queriesHitTriggers;
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
            if (c.enabled && (mask & 1 << c.gameObject.layer) != 0 && (trig || !c.isTrigger)) r.Add(c);
        return r;
    }
    // nearest first
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = I, int layerMask = D, Q q = G)
    {
        var hits = new List<RaycastHit>();
        foreach (Collider c in All(layerMask, q)) if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits.ToArray();
    }
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = I, int layerMask = D, Q q = G)
    {
        RaycastHit[] a = RaycastAll(ray, maxDistance, layerMask, q);
        hitInfo = a.Length > 0 ? a[0] : default;
        return a.Length > 0;
    }
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = I, int layerMask = D, Q q = G)
        => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
    public static bool Raycast(Ray ray, float maxDistance = I, int layerMask = D, Q q = G) => Raycast(ray, out _, maxDistance, layerMask, q);
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = I, int layerMask = D, Q q = G) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, q);
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, Q q = G)
        => All(layerMask, q).FindAll(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
}
