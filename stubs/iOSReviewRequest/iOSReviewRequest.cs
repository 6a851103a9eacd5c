// Stand-in for the iOSReviewRequest plugin: the native review prompt exists only on iOS.
using UnityEngine;

public static class iOSReviewRequest
{
    public static bool IsSupported() => Application.platform == RuntimePlatform.IPhonePlayer;
}
