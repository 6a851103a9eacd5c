using UnityEngine;

public static class ComponentExtensions
{
    // GetComponent that logs an error when the component is missing.
    public static T RequireComponent<T>(this Component c) where T : Component
    {
        return Require.Component<T>(c);
    }
}
