// Stand-in for the Unity engine (UnityEngine): Unity's 8-bit RGBA colour.
using System;
namespace UnityEngine;
[Serializable]
public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    static byte ToByte(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
    public static implicit operator Color32(Color c) => new(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
    public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}
