// Stand-in for the Unity engine (UnityEngine): SystemInfo of the device.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel => Engine.deviceModel;
    }
}
