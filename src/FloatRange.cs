/*
 * A min–max pair giving a uniform random value or a blend between its ends.
 */
using System;

[Serializable]
public struct FloatRange
{
    public float min, max;

    public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float Random()
    {
        return UnityEngine.Random.Range(min, max);
    }

    public float Lerp(float t)
    {
        // Unclamped: min 2, max 6, t 0.25 gives 3.
        return min + (max - min) * t;
    }
}
