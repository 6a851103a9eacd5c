// Stand-in for the Unity engine (UnityEngine): Unity's ray (origin and unit direction).
namespace UnityEngine;
public struct Ray
{
    Vector3 d;
    public Vector3 origin;
    public Vector3 direction { get => d; set => d = value.normalized; }
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; d = direction.normalized; }
    public Vector3 GetPoint(float distance) => origin + d * distance;
}
