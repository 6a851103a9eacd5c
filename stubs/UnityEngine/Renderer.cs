// Stand-in for Unity's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer): data only, nothing renders.
namespace UnityEngine;
public class Renderer : Component
{
    public bool enabled = true;
    [SerializeField] Material[] m_Materials = new Material[0];
    bool inst;
    // As Unity: reading material(s) gives the renderer its own copies once; sharedMaterial(s) never copies.
    void Instance()
    {
        if (inst) return;
        for (int i = 0; i < m_Materials.Length; i++)
            if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
        inst = true;
    }
    public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); inst = false; } }
    public Material sharedMaterial
    {
        get => m_Materials.Length > 0 ? m_Materials[0] : null;
        set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; inst = false; }
    }
    public Material[] materials { get { Instance(); return sharedMaterials; } set { sharedMaterials = value; inst = true; } }
    public Material material { get { Instance(); return sharedMaterial; } set { sharedMaterial = value; inst = true; } }
}
public class MeshRenderer : Renderer { }
public class SkinnedMeshRenderer : Renderer { }
public class TrailRenderer : Renderer
{
    public bool emitting = true;
    public void Clear() { } // no trail points are kept
}
