/*
 * Lookups that log an error when they don't find exactly what was asked for, yet still return
 * their best result, possibly null, so callers go on.
 */
using UnityEngine;

// Lookups that must succeed; a failure is logged as an error.
public static class Require
{
    public static GameObject UniqueGameObjectWithTag(string tag)
    {
        var found = GameObject.FindGameObjectsWithTag(tag);
        if (found.Length != 1)
            Debug.LogError("Require: " + found.Length + " GameObjects tagged " + tag + ", expected one");
        // With several matches the first one returned by the search is used, and with none the
        // result is null.
        return found.Length > 0 ? found[0] : null;
    }

    public static T Component<T>(Component owner) where T : Component
    {
        var component = owner.GetComponent<T>();
        if (component == null)
            Debug.LogError("Require: " + owner.name + " has no " + typeof(T).Name);
        return component;
    }

    public static T ChildWithTagDeep<T>(string tag, Component root) where T : Component
    {
        foreach (var child in root.GetComponentsInChildren<Transform>(true))
        {
            // The search includes inactive children and skips the root itself. The first tagged
            // child that has a T wins, and tagged children without one are passed over.
            if (child != root.transform && child.tag == tag)
            {
                var component = child.GetComponent<T>();
                if (component != null)
                    return component;
            }
        }
        Debug.LogError("Require: no " + typeof(T).Name + " tagged " + tag + " under " + root.name);
        return null;
    }
}
