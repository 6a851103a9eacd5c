// Stand-in for the Unity engine (UnityEngine): a camera that projects (orthographic or perspective) but draws nothing.
using System;
namespace UnityEngine;
public class Camera : Behaviour
{
    public bool orthographic;
    public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
    public int cullingMask = -1;
    public RenderTexture targetTexture;
    float _aspect;
    public float aspect { get => _aspect > 0 ? _aspect : (float)pixelWidth / pixelHeight; set => _aspect = value; }
    public void ResetAspect() => _aspect = 0;
    /// <summary>
    /// No viewport rect exists here, so the camera always covers its whole target, unlike Unity,
    /// where pixelWidth and pixelHeight follow the camera's rect.
    /// </summary>
    public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
    public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
    public static Camera main
    {
        get { foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c; return null; }
    }
    /// <summary>
    /// Draws nothing, not even into targetTexture, unlike Unity's Camera.Render.
    /// </summary>
    public void Render() { }
    // half the view height at view depth z
    float HalfHeight(float z) => orthographic ? orthographicSize : z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
    // viewport (0..1, 0..1, z = depth along forward) to world
    public Vector3 ViewportToWorldPoint(Vector3 v)
    {
        float h = HalfHeight(v.z);
        return transform.position + transform.rotation * new Vector3((2 * v.x - 1) * h * aspect, (2 * v.y - 1) * h, v.z);
    }
    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
        float h = HalfHeight(l.z);
        return new(l.x / (h * aspect) / 2 + 0.5f, l.y / h / 2 + 0.5f, l.z);
    }
    public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new(p.x / pixelWidth, p.y / pixelHeight, p.z));
    public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new(v.x * pixelWidth, v.y * pixelHeight, v.z); }
    public Ray ScreenPointToRay(Vector3 p)
    {
        Vector3 o = ScreenToWorldPoint(new(p.x, p.y, nearClipPlane));
        return new(o, orthographic ? transform.forward : o - transform.position);
    }
}
