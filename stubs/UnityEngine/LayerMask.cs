// Stand-in for the Unity engine (UnityEngine): layer masks over the project's fixed layer table.
using System;
namespace UnityEngine;
[Serializable]
public struct LayerMask
{
    /// <summary>
    /// Unity reads layer names from the project settings; here they are fixed, and layers 16 to 31
    /// have none.
    /// </summary>
    static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Obstacle", "Interactable",
        "Feet", "Floor", "ActionReplaySpace", "GiftSpace", "ShoePreviewSpace", "ShopSpace" };
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new() { value = v };
    public static int NameToLayer(string name) => string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name);
    public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
    public static int GetMask(params string[] layerNames)
    {
        int m = 0;
        foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
        return m;
    }
}
