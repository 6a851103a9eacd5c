// Stand-in for Unity's Handheld: there is no device to shake; a vibration is printed.
namespace UnityEngine;
public static class Handheld
{
    public static void Vibrate() => System.Console.Error.WriteLine("[Handheld] Vibrate");
}
