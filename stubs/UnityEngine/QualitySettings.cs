// Stand-in for the Unity engine (UnityEngine): QualitySettings (kept, nothing renders).
namespace UnityEngine
{
    public enum ShadowQuality { Disable, HardOnly, All }
    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }
}
