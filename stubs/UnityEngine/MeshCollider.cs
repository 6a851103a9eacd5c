// Stand-in for the Unity engine (UnityEngine): a mesh collider, treated as the box of the mesh's bounds.
namespace UnityEngine;
public class MeshCollider : Collider
{
    public Mesh sharedMesh;
    public bool convex;
    internal override Bounds box => sharedMesh != null ? sharedMesh.bounds : default;
}
