namespace Belvevik
{
	public static class PlatformUtil
	{
#if UNITY_ANDROID
		public static bool UNITY_ANDROID { get { return true; } }
		#else
		public static bool UNITY_ANDROID { get { return false; } }
#endif
#if UNITY_IOS
	public static bool UNITY_IOS { get { return true; } }
#else
		public static bool UNITY_IOS { get { return false; } }
#endif

	}
}
