// Stand-in for the Vibration plugin: each vibration is printed and kept in Vibration.vibrations (milliseconds).
using System;
using System.Collections.Generic;

public static class Vibration
{
    public static readonly List<long> vibrations = new List<long>();
    [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)] static void Restart() => vibrations.Clear();
    public static void Vibrate(long milliseconds)
    {
        vibrations.Add(milliseconds);
        Console.Error.WriteLine("[Vibration] " + milliseconds + " ms");
    }
}
