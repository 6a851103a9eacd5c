// Stand-in for the Unity engine (UnityEngine): the base of physics colliders, shapes for queries only.
namespace UnityEngine;
public class Collider : Component
{
    public bool enabled = true, isTrigger;
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    // the shape as a box in local space (box and mesh colliders)
    internal virtual Bounds box => default;
    public virtual Bounds bounds
    {
        get
        {
            Bounds l = box, b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
            return b;
        }
    }
    public virtual Vector3 ClosestPoint(Vector3 position)
    {
        Vector3 l = transform.InverseTransformPoint(position);
        return box.Contains(l) ? position : transform.TransformPoint(box.ClosestPoint(l));
    }
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        if (!Cast(ray, out float t, out Vector3 n) || t > maxDistance) return false;
        hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = this };
        return true;
    }
    // a ray that starts inside the shape does not hit it, as in Unity
    internal virtual bool Cast(Ray ray, out float t, out Vector3 n)
    {
        Vector3 lo = transform.InverseTransformPoint(ray.origin), ld = transform.InverseTransformVector(ray.direction), ln = default;
        n = default;
        if (!box.IntersectRay(new Ray(lo, ld), out t, out int f) || f < 0) return false;
        t /= ld.magnitude;
        ln[f / 2] = f % 2 == 0 ? -1 : 1;
        n = transform.TransformDirection(ln);
        return true;
    }
}
