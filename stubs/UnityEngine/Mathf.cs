// Stand-in for the Unity engine (UnityEngine): Unity's float maths helpers.
using System;
namespace UnityEngine;
public static class Mathf
{
    public const float PI = MathF.PI, Infinity = float.PositiveInfinity, NegativeInfinity = float.NegativeInfinity,
        Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Epsilon = float.Epsilon;
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Tan(float f) => MathF.Tan(f);
    public static float Asin(float f) => MathF.Asin(f);
    public static float Acos(float f) => MathF.Acos(f);
    public static float Atan(float f) => MathF.Atan(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Abs(float f) => MathF.Abs(f);
    public static int Abs(int v) => Math.Abs(v);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Max(params float[] v) { float r = v.Length > 0 ? v[0] : 0; foreach (float f in v) r = Max(r, f); return r; }
    public static float Floor(float f) => MathF.Floor(f);
    public static float Ceil(float f) => MathF.Ceiling(f);
    public static float Round(float f) => MathF.Round(f); // to even, as Unity
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
    public static float PingPong(float t, float length) => length - Abs(Repeat(t, length * 2) - length);
    public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360); return d > 180 ? d - 360 : d; }
    public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
    public static float MoveTowards(float cur, float target, float maxDelta) => Abs(target - cur) <= maxDelta ? target : cur + Sign(target - cur) * maxDelta;
    public static float MoveTowardsAngle(float cur, float target, float maxDelta)
    {
        float d = DeltaAngle(cur, target);
        return -maxDelta < d && d < maxDelta ? target : MoveTowards(cur, cur + d, maxDelta);
    }
    public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = t * t * (3 - 2 * t); return to * t + from * (1 - t); }
    public static bool Approximately(float a, float b) => Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8);
    public static float SmoothDamp(float cur, float target, ref float vel, float smoothTime, float maxSpeed = Infinity) => SmoothDamp(cur, target, ref vel, smoothTime, maxSpeed, Time.deltaTime);
    // the critically damped spring of Game Programming Gems 4, 1.10
    public static float SmoothDamp(float cur, float target, ref float vel, float smoothTime, float maxSpeed, float dt)
    {
        smoothTime = Max(0.0001f, smoothTime);
        float o = 2 / smoothTime, k = o * dt, e = 1 / (1 + k + 0.48f * k * k + 0.235f * k * k * k), m = maxSpeed * smoothTime,
            change = Clamp(cur - target, -m, m), tmp = (vel + o * change) * dt, r = cur - change + (change + tmp) * e;
        vel = (vel - o * tmp) * e;
        if (target - cur > 0 == r > target) { r = target; vel = 0; }
        return r;
    }
    public static float SmoothDampAngle(float cur, float target, ref float vel, float smoothTime, float maxSpeed = Infinity) => SmoothDamp(cur, cur + DeltaAngle(cur, target), ref vel, smoothTime, maxSpeed, Time.deltaTime);
}
