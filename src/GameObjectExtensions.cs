/*
 * Sets a layer on an object and, by default, on every descendant, inactive ones too.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static void SetLayer(this GameObject go, int layer, bool includeChildren = true)
    {
        go.layer = layer;
        if (includeChildren)
            foreach (var child in go.GetComponentsInChildren<Transform>(true))
                child.gameObject.layer = layer;
    }
}
