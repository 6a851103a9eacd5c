// Stand-in for the Unity engine (UnityEngine): Unity's 2D rectangle.
using System;
namespace UnityEngine;
[Serializable]
public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    public Vector2 position { get => new(x, y); set { x = value.x; y = value.y; } }
    public Vector2 size { get => new(width, height); set { width = value.x; height = value.y; } }
    public Vector2 center => new(x + width / 2, y + height / 2);
    public Vector2 min => new(xMin, yMin);
    public Vector2 max => new(xMax, yMax);
    /// <summary>
    /// A negative width gives the lesser edge here, but Unity's xMin is always x, so a flipped Rect
    /// contains no point there.
    /// </summary>
    public float xMin => MathF.Min(x, x + width);
    public float xMax => MathF.Max(x, x + width);
    public float yMin => MathF.Min(y, y + height);
    public float yMax => MathF.Max(y, y + height);
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
    public bool Contains(Vector3 p) => Contains((Vector2)p);
    public override string ToString() => FormattableString.Invariant($"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})");
}
