// Stand-in for the Unity engine (UnityEngine): the screen, a 1920 x 1080 landscape display.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 160;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }
}
