// Stand-in for the Unity engine (UnityEngine): Unity's seedable random numbers (xorshift128).
using System;
namespace UnityEngine;
public static class Random
{
    static uint s0, s1, s2, s3;
    static Random() => InitState(Environment.TickCount);
    public static void InitState(int seed) { s0 = (uint)seed; s1 = s0 * 1812433253 + 1; s2 = s1 * 1812433253 + 1; s3 = s2 * 1812433253 + 1; }
    static uint Next()
    {
        uint t = s0 ^ s0 << 11;
        s0 = s1; s1 = s2; s2 = s3;
        return s3 ^= s3 >> 19 ^ t ^ t >> 8;
    }
    // in [0, 1], both ends included
    public static float value => (Next() & 0x7FFFFF) / 8388607f;
    public static float Range(float min, float max) => min + (max - min) * value;
    // max exclusive; with max < min the result lies in (max, min]
    public static int Range(int min, int max) => min <= max ? (int)(min + (max == min ? 0 : Next() % (uint)((long)max - min))) : (int)(min - Next() % (uint)((long)min - max));
    static float Angle => Range(0, 2 * MathF.PI);
    public static Vector3 onUnitSphere { get { float z = Range(-1f, 1), a = Angle, r = MathF.Sqrt(1 - z * z); return new(r * MathF.Cos(a), r * MathF.Sin(a), z); } }
    public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
    public static Vector2 insideUnitCircle { get { float a = Angle, r = MathF.Sqrt(value); return new(r * MathF.Cos(a), r * MathF.Sin(a)); } }
    public static Quaternion rotation { get { float u = value, a = Angle, b = Angle, p = MathF.Sqrt(1 - u), q = MathF.Sqrt(u); return new(p * MathF.Sin(a), p * MathF.Cos(a), q * MathF.Sin(b), q * MathF.Cos(b)); } }
}
