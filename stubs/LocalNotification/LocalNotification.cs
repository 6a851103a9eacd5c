// Stand-in for the Android local-notification plugin (LocalNotification): notifications are printed and kept in LocalNotification.pending.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification { public int id; public DateTime due; public string title, message; }
    public static readonly List<Notification> pending = new List<Notification>();
    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
        => SendNotification(id, (long)delay.TotalMilliseconds, title, message, bgColor, sound, vibrate, lights, bigIcon, soundName, channel);
    // A notification with the id of a pending one replaces it.
    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
    {
        pending.RemoveAll(n => n.id == id);
        // The colour, sound, vibrate, lights, icon, sound name and channel arguments are ignored
        // here; the plugin passes them to the Android notification it schedules.
        pending.Add(new Notification { id = id, due = DateTime.Now.AddMilliseconds(delayMs), title = title, message = message });
        Console.Error.WriteLine($"[LocalNotification] #{id} in {delayMs / 1000} s: {title}: {message}");
    }
    public static void CancelNotification(int id)
    {
        pending.RemoveAll(n => n.id == id);
        Console.Error.WriteLine("[LocalNotification] #" + id + " cancelled");
    }
    public static void ClearNotifications()
    {
        pending.Clear();
        Console.Error.WriteLine("[LocalNotification] all cleared");
    }
}
