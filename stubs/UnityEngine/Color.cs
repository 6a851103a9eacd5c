// Stand-in for the Unity engine (UnityEngine): Unity's RGBA colour.
using System;
namespace UnityEngine;
[Serializable]
public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color white => new(1, 1, 1);
    public static Color black => new(0, 0, 0);
    public static Color red => new(1, 0, 0);
    public static Color green => new(0, 1, 0);
    public static Color blue => new(0, 0, 1);
    public static Color yellow => new(1, 0.921568632f, 0.0156862754f);
    public static Color cyan => new(0, 1, 1);
    public static Color magenta => new(1, 0, 1);
    public static Color gray => new(0.5f, 0.5f, 0.5f);
    public static Color clear => new(0, 0, 0, 0);
    public static Color Lerp(Color x, Color y, float t) => x + (y - x) * Mathf.Clamp01(t);
    public static void RGBToHSV(Color c, out float H, out float S, out float V)
    {
        float max = MathF.Max(c.r, MathF.Max(c.g, c.b)), d = max - MathF.Min(c.r, MathF.Min(c.g, c.b));
        V = max; S = max > 0 ? d / max : 0; H = 0;
        if (d <= 0) return;
        H = (max == c.r ? (c.g - c.b) / d : max == c.g ? 2 + (c.b - c.r) / d : 4 + (c.r - c.g) / d) / 6;
        if (H < 0) H += 1;
    }
    public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);
    public static Color HSVToRGB(float H, float S, float V, bool hdr)
    {
        float h = (H - MathF.Floor(H)) * 6, f = h - MathF.Floor(h), p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
        Color c = (int)h switch { 0 => new(V, t, p), 1 => new(q, V, p), 2 => new(p, V, t), 3 => new(p, q, V), 4 => new(t, p, V), _ => new(V, p, q) };
        return hdr ? c : new(Mathf.Clamp01(c.r), Mathf.Clamp01(c.g), Mathf.Clamp01(c.b));
    }
    public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, Color y) => new(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
    public static Color operator *(Color x, float d) => new(x.r * d, x.g * d, x.b * d, x.a * d);
    public static Color operator *(float d, Color x) => x * d;
    public static Color operator /(Color x, float d) => new(x.r / d, x.g / d, x.b / d, x.a / d);
    /// <summary>
    /// Compares exactly here, unlike Unity, which treats colours within a tiny distance of each
    /// other as equal.
    /// </summary>
    public static bool operator ==(Color x, Color y) => x.Equals(y);
    public static bool operator !=(Color x, Color y) => !x.Equals(y);
    public override bool Equals(object o) => o is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}
