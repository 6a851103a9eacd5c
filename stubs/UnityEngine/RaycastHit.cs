// Stand-in for the Unity engine (UnityEngine): the result of a physics ray query.
namespace UnityEngine;
public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider { get; internal set; }
    public Transform transform => collider != null ? collider.transform : null;
    public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
}
