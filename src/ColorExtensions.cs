using UnityEngine;

public static class ColorExtensions
{
    // The HSV value (brightness).
    public static float GetV(this Color c)
    {
        Color.RGBToHSV(c, out _, out _, out float v);
        return v;
    }

    // The colour with HSV value v, keeping hue, saturation and alpha.
    public static Color SetV(this Color c, float v)
    {
        Color.RGBToHSV(c, out float h, out float s, out _);
        Color result = Color.HSVToRGB(h, s, v);
        result.a = c.a;
        return result;
    }
}
