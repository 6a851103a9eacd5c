// Stand-in for the Unity engine (UnityEngine): physics queries over the active, enabled colliders (no simulation).
using System.Collections.Generic;
namespace UnityEngine;
public static class Physics
{
    public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
    public static bool queriesHitTriggers = true;
    static List<Collider> All(int mask, QueryTriggerInteraction queryTriggerInteraction)
    {
        var r = new List<Collider>();
        bool trig = queryTriggerInteraction == QueryTriggerInteraction.Collide || queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers;
        foreach (Collider c in Object.FindObjectsOfType<Collider>())
            if (c.enabled && (mask & 1 << c.gameObject.layer) != 0 && (trig || !c.isTrigger)) r.Add(c);
        return r;
    }
    // nearest first
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        var hits = new List<RaycastHit>();
        foreach (Collider c in All(layerMask, queryTriggerInteraction)) if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
        // Unity's RaycastAll gives its hits in no set order; here they are sorted nearest first,
        // so code that counts on that order works only with this stub.
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits.ToArray();
    }
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
    {
        RaycastHit[] a = RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction);
        hitInfo = a.Length > 0 ? a[0] : default;
        return a.Length > 0;
    }
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        => All(layerMask, queryTriggerInteraction).FindAll(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
}
