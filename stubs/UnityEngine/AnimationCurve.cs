// Stand-in for the Unity engine (UnityEngine): Unity's keyframed curves (cubic Hermite between keys).
using System;
namespace UnityEngine;
[Serializable]
public struct Keyframe
{
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) : this(time, value, 0, 0) { }
    public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
}
[Serializable]
public class AnimationCurve
{
    /// <summary>
    /// A plain field, so changing its elements changes the curve and a newly assigned array is not
    /// sorted; Unity's keys property hands out a copy.
    /// </summary>
    public Keyframe[] keys;
    public AnimationCurve() : this(Array.Empty<Keyframe>()) { }
    public AnimationCurve(params Keyframe[] keys) { this.keys = (Keyframe[])keys.Clone(); Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time)); }
    public int length => keys.Length;
    public Keyframe this[int i] => keys[i];
    // before the first key and after the last the curve holds their values (wrap mode Clamp)
    public float Evaluate(float t)
    {
        int n = keys?.Length ?? 0;
        if (n == 0) return 0;
        if (t <= keys[0].time) return keys[0].value;
        if (t >= keys[n - 1].time) return keys[n - 1].value;
        int i = 1;
        while (keys[i].time < t) i++;
        Keyframe a = keys[i - 1], b = keys[i];
        float d = b.time - a.time;
        if (d <= 0 || float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
        float s = (t - a.time) / d, s2 = s * s, s3 = s2 * s;
        return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * d * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * d * b.inTangent;
    }
    public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
    {
        float k = t1 == t0 ? 0 : (v1 - v0) / (t1 - t0);
        return new(new Keyframe(t0, v0, 0, k), new Keyframe(t1, v1, k, 0));
    }
    public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new(new Keyframe(t0, v0), new Keyframe(t1, v1));
    public static AnimationCurve Constant(float t0, float t1, float v) => new(new Keyframe(t0, v), new Keyframe(t1, v));
}
