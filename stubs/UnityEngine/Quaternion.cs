// Stand-in for the Unity engine (UnityEngine): Unity's rotations (Euler angles applied Z, then X, then Y).
using System;
using static System.FormattableString;
namespace UnityEngine;
[Serializable]
public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public Vector3 eulerAngles
    {
        get
        {
            // R = Ry Rx Rz: m12 = -sin x; (m02, m22) = cos x (sin y, cos y); (m10, m11) = cos x (sin z, cos z)
            double n = Dot(this, this), X = x, Y = y, Z = z, W = w, s = n > 0 ? 2 / n : 0, ez = 0,
                m00 = 1 - s * (Y * Y + Z * Z), m01 = s * (X * Y - W * Z), m02 = s * (X * Z + W * Y), m10 = s * (X * Y + W * Z),
                m11 = 1 - s * (X * X + Z * Z), m12 = s * (Y * Z - W * X), m22 = 1 - s * (X * X + Y * Y), c = Math.Sqrt(m02 * m02 + m22 * m22),
                ex = Math.Atan2(-m12, c), ey;
            if (c > 1e-4) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
            // x = +-90 (gimbal lock): only y -+ z is defined, and it all goes to y
            else ey = m12 < 0 ? Math.Atan2(m01, m00) : Math.Atan2(-m01, m00);
            return new(Deg(ex), Deg(ey), Deg(ez));
        }
        set => this = Euler(value);
    }
    // radians to degrees in [0, 360)
    static float Deg(double r) { double d = (r * 180 / Math.PI % 360 + 360) % 360; return d > 359.9999 ? 0 : (float)d; }
    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        axis = axis.normalized;
        double h = angle * Math.PI / 360, s = Math.Sin(h);
        return new((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
    }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up)
    {
        // turn forward onto f, then about f until up lies in the plane of f and the given up
        Vector3 f = forward.normalized, u = Vector3.Cross(f, Vector3.Cross(up, f));
        // A zero forward gives identity silently here; Unity also returns identity but logs that
        // the look rotation viewing vector is zero.
        if (f == Vector3.zero) return identity;
        Quaternion q = FromToRotation(Vector3.forward, f);
        Vector3 v = q * Vector3.up;
        return u == Vector3.zero ? q : AngleAxis(MathF.Atan2(Vector3.Dot(Vector3.Cross(v, u), f), Vector3.Dot(v, u)) * Mathf.Rad2Deg, f) * q;
    }
    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Vector3 a = Vector3.Cross(from, to);
        float d = Vector3.Dot(from, to);
        if (a.sqrMagnitude < 1e-12f * from.sqrMagnitude * to.sqrMagnitude)
        {
            if (d >= 0) return identity;
            a = Vector3.Cross(from, Vector3.right);
            return AngleAxis(180, a == Vector3.zero ? Vector3.Cross(from, Vector3.up) : a);
        }
        return AngleAxis(MathF.Atan2(a.magnitude, d) * Mathf.Rad2Deg, a);
    }
    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b)
    {
        float d = MathF.Min(MathF.Abs(Dot(a, b)), 1);
        return d > 0.999999f ? 0 : MathF.Acos(d) * 2 * Mathf.Rad2Deg;
    }
    public Quaternion normalized { get { float m = MathF.Sqrt(Dot(this, this)); return m < 1e-12f ? identity : new(x / m, y / m, z / m, w / m); } }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        float u = 1 - t, v = Dot(a, b) < 0 ? -t : t;
        return new Quaternion(a.x * u + b.x * v, a.y * u + b.y * v, a.z * u + b.z * v, a.w * u + b.w * v).normalized;
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        double d = Dot(a, b), sg = d < 0 ? -1 : 1, th = Math.Acos(Math.Min(1, d * sg)), sn = Math.Sin(th);
        if (sn < 0.03) return LerpUnclamped(a, b, t);
        double ka = Math.Sin((1 - t) * th) / sn, kb = sg * Math.Sin(t * th) / sn;
        return new((float)(a.x * ka + b.x * kb), (float)(a.y * ka + b.y * kb), (float)(a.z * ka + b.z * kb), (float)(a.w * ka + b.w * kb));
    }
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees)
    {
        float a = Angle(from, to);
        return a == 0 ? to : SlerpUnclamped(from, to, MathF.Min(1, maxDegrees / a));
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    // v + 2w (u x v) + 2 u x (u x v), u = (x, y, z)
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => Invariant($"({x:F5}, {y:F5}, {z:F5}, {w:F5})");
}
