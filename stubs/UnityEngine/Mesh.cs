// Stand-in for Unity's Mesh and MeshFilter: vertex and index data with bounds, nothing renders.
using System;
namespace UnityEngine;
public class Mesh : Object
{
    Vector3[] m_Vertices = new Vector3[0];
    public int[] triangles = new int[0];
    public Bounds bounds;
    public Vector3[] vertices
    {
        get => (Vector3[])m_Vertices.Clone();
        set
        {
            m_Vertices = (Vector3[])value.Clone(); // as Unity, assigning vertices recalculates the bounds
            var a = m_Vertices.Length > 0 ? m_Vertices[0] : default; var b = a;
            foreach (var q in m_Vertices)
            {
                a = new Vector3(Math.Min(a.x, q.x), Math.Min(a.y, q.y), Math.Min(a.z, q.z));
                b = new Vector3(Math.Max(b.x, q.x), Math.Max(b.y, q.y), Math.Max(b.z, q.z));
            }
            bounds = new Bounds((a + b) * 0.5f, b - a);
        }
    }
    internal Mesh Copy() => new Mesh { name = name + " Instance", m_Vertices = m_Vertices, triangles = (int[])triangles.Clone(), bounds = bounds };
}
public class MeshFilter : Component
{
    [SerializeField] Mesh m_Mesh;
    bool inst;
    public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; inst = false; } }
    // As Unity: reading mesh gives this filter its own copy once, which sharedMesh then returns too.
    public Mesh mesh
    {
        get { if (!inst && m_Mesh != null) { m_Mesh = m_Mesh.Copy(); inst = true; } return m_Mesh; }
        set { m_Mesh = value; inst = true; }
    }
}
