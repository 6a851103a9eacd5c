/*
 * Schedules the free gift and starter pack notifications under fixed ids, so rescheduling or
 * ClearAll targets the same slots. Both go through Send, which skips when reminders are off or the
 * delay is not positive, and converts seconds to milliseconds.
 */
using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Local notifications for the free gift and the starter pack; none while reminders are off (a true
/// reminders setting means off, like the other settings toggles).
/// </summary>
public class NotificationsManager : MonoSingleton<NotificationsManager>
{
    const int FREEGIFT = 1, STARTERPACK = 2;

    public float starterpackHoursBefore = 12f;

    public void SetFreeGiftRewardNotification()
    {
        Send(FREEGIFT, ProgressManager.GetTimeTillGiftInSeconds(), "$notification.freegift");
    }

    public void SetStarterpackNotification()
    {
        if (ProgressManager.IsCoinDoublerUnlocked()) return;
        // Ticks are 100 ns units, so this is the seconds left until starterPackAt. The
        // notification fires starterpackHoursBefore hours earlier: with 20 h left and 12 h before,
        // it fires in 8 h, and with 10 h left nothing is sent.
        var left = new TimeSpan(ProgressManager.saveFile.starterPackAt - DateTime.Now.Ticks).TotalSeconds;
        Send(STARTERPACK, left - starterpackHoursBefore * 3600, "$notification.starterpack");
    }

    void Send(int id, double seconds, string term)
    {
        if (ProgressManager.GetRemindersSetting() || seconds <= 0) return;
        LocalNotification.SendNotification(id, (long)(seconds * 1000), LocalizationManager.GetTranslation("$game.title"),
            LocalizationManager.GetTranslation(term), new Color32(0xff, 0x44, 0x44, 255), true, true, true, "app_icon", null, "default");
    }

    public void ClearAll()
    {
        LocalNotification.CancelNotification(FREEGIFT);
        LocalNotification.CancelNotification(STARTERPACK);
    }

    public void Reinstate()
    {
        SetFreeGiftRewardNotification();
        SetStarterpackNotification();
    }
}
