/*
 * Records the local transform values of the object and of every descendant, inactive ones
 * included, plus its Rigidbody's isKinematic flag, and writes them back on Reset. Awake captures
 * once unless ReInitialize already ran, and ReInitialize can be called again to take a new rest
 * pose.
 */
using System.Collections.Generic;
using UnityEngine;

// Keeps a rest pose (local position, rotation and scale, the children's local poses and the
// rigidbody's kinematic state) and puts the object back into it.
public class Resettable : MonoBehaviour
{
    struct Pose
    {
        public Transform transform;
        public Vector3 position, scale;
        public Quaternion rotation;
    }

    Pose _pose;
    readonly List<Pose> _children = new List<Pose>();
    bool _captured, _kinematic;

    void Awake()
    {
        if (!_captured)
            ReInitialize();
    }

    public void ReInitialize()
    {
        _captured = true;
        _pose = Capture(transform);
        _children.Clear();
        foreach (var child in GetComponentsInChildren<Transform>(true))
            if (child != transform)
                _children.Add(Capture(child));
        var body = GetComponent<Rigidbody>();
        if (body != null)
            _kinematic = body.isKinematic;
    }

    public void Reset(bool position = true, bool rotation = true, bool scale = true, bool children = true)
    {
        Apply(_pose, position, rotation, scale);
        if (children)
            foreach (var child in _children)
                if (child.transform != null)
                    Apply(child, position, rotation, scale);
        var body = GetComponent<Rigidbody>();
        if (body != null)
        {
            // Velocities are cleared so that a restored body does not keep the motion it had
            // before the reset.
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
            body.isKinematic = _kinematic;
        }
    }

    /// <summary>
    /// Restores only the root's own pose, leaving children and the Rigidbody as they are.
    /// </summary>
    public void ResetLocal()
    {
        Apply(_pose, true, true, true);
    }

    static Pose Capture(Transform t)
    {
        return new Pose { transform = t, position = t.localPosition, rotation = t.localRotation, scale = t.localScale };
    }

    static void Apply(Pose pose, bool position, bool rotation, bool scale)
    {
        if (position)
            pose.transform.localPosition = pose.position;
        if (rotation)
            pose.transform.localRotation = pose.rotation;
        if (scale)
            pose.transform.localScale = pose.scale;
    }
}
