// Stand-in for the Unity engine (UnityEngine): a rigid body that keeps its settings and the forces given; nothing is simulated.
namespace UnityEngine;
public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity;
    public float mass = 1, drag, angularDrag = 0.05f;
    public bool isKinematic, useGravity = true;
    // engine extras: the sums of all forces and torques given, whatever their ForceMode
    public Vector3 addedForce { get; private set; }
    public Vector3 addedTorque { get; private set; }
    public Vector3 worldCenterOfMass => transform.position;
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => addedForce += force;
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => addedTorque += torque;
    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
    {
        AddForce(force, mode);
        AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
    }
}
