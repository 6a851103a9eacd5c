/*
 * Extension helpers on Transform: destroy its children, set chosen local components back to zero,
 * identity and one, and copy its pose into a FakeTransform.
 */
using UnityEngine;

public static class TransformExtensions
{
    // Destroys every child GameObject (at the end of the frame, as Destroy does).
    public static void Clear(this Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
            Object.Destroy(t.GetChild(i).gameObject);
    }

    public static void ResetLocal(this Transform t, bool position = true, bool rotation = true, bool scale = true)
    {
        if (position)
            t.localPosition = Vector3.zero;
        if (rotation)
            t.localRotation = Quaternion.identity;
        if (scale)
            t.localScale = Vector3.one;
    }

    public static FakeTransform ToFakeTransform(this Transform t, bool local = false)
    {
        // The local flag only chooses between local and world position and rotation; localScale is
        // copied in both cases.
        return new FakeTransform
        {
            position = local ? t.localPosition : t.position,
            rotation = local ? t.localRotation : t.rotation,
            localScale = t.localScale
        };
    }
}
