using System;
using UnityEngine;

// A plain snapshot of a Transform (see TransformExtensions.ToFakeTransform).
[Serializable]
public class FakeTransform
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;
}
