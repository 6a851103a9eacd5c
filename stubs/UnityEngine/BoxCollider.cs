// Stand-in for the Unity engine (UnityEngine): a box collider (oriented with its transform).
namespace UnityEngine;
public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;
    internal override Bounds box => new Bounds(center, size);
}
