/*
 * Schedules local push reminders through the native-plugin notification API. One path sends a
 * fixed offline-bonus text one minute out; the other sends a random localized reminder about a day
 * out, moved into an allowed hour window. OnFinishRace is the entry point after a race: it checks
 * the daily-push setting, cancels the pending notification and schedules the day-ahead one. It
 * does this only once per run, because the static scheduled24 flag is only ever set to true here.
 * Both schedulers pass the same first argument 1, which is the value OnFinishRace cancels.
 */
using UnityEngine;
using System;
using VoxelBusters.NativePlugins;
using I2.Loc;
using static Constants;

public class PushNotify
{
    static bool triedToRegister = false;
    /// <summary>
    /// Once set, this stays true for the rest of the process, so later races schedule nothing more.
    /// </summary>
    static bool scheduled24;

    public PushNotify()
    {
    }

    public static void RegisterForLocalPush()
    {
    }

    public static void ScheduleOneMinuteAhead()
    {
        const string notificationText = 
            "Don't forget to collect your offline bonus!";

        // 60000 ms is 60 seconds from now.
        LocalNotification.SendNotification(
            1, 
            60000L,
            "Crashy Cops",
            notificationText,
            new Color32(255, 68, 68, 255),
            true,
            true,
            true,
            string.Empty,
            null,
            "default",
            new LocalNotification.Action[0]);
    }

    public static void ScheduleOneDayAhead(int extraAdd = 0)
    {
        string tapText;
        // The int overload of Random.Range excludes the max, so any returned index is valid; the
        // key list must not be empty.
        int numText = UnityEngine.Random.Range(0, NotificationsReminders.NotificationsI2Keys.Count);
        tapText = LocalizationManager.GetTranslation(
                    NotificationsReminders.NotificationsI2Keys[numText]);

        // This is the delay in ms until the moment GetAcceptablePeriod picks. The long cast drops
        // the fraction, and extraAdd adds whole minutes, so extraAdd 5 adds 300000 ms.
        var timeDifference = GetAcceptablePeriod() - DateTime.Now;
        var fireInMilisec = timeDifference.TotalMilliseconds;
        LocalNotification.SendNotification(
            1, 
            (long)fireInMilisec + extraAdd * 60000,
            "Crashy Cops",
            tapText,
            new Color32(255, 68, 68, 255),
            true,
            true,
            true,
            string.Empty,
            null,
            "default",
            new LocalNotification.Action[0]);
    }

    public static void OnFinishRace()
    {
        if(!GameSettings.Instance.DailyPushes)
            return;
        
        if (!scheduled24)
        {
            // Cancelling first means only one notification with argument 1 stays pending.
            LocalNotification.CancelNotification(1);
            
            scheduled24 = true;
            ScheduleOneDayAhead();
        }
    }

    /// <summary>
    /// Returns a moment about one day out. If the current hour is inside the inclusive limit range,
    /// it is the same clock time tomorrow. Otherwise it is tomorrow at the upper limit hour when it
    /// is 3 a.m. or earlier, and tomorrow at the lower limit hour for any other hour outside the
    /// range. The range test runs first, so an early hour inside the range keeps its clock time.
    /// </summary>
    static DateTime GetAcceptablePeriod() 
    {
        var now = DateTime.Now;
        var hour = now.Hour;
        var nextDay = now.AddDays(1);

        if (hour >= NotificationsReminders.kPushLowerHourLimit && hour <= NotificationsReminders.kPushHigherHourLimit)
            return nextDay;

        if (hour <= 3)
            return nextDay.Date.AddHours(NotificationsReminders.kPushHigherHourLimit);

        return nextDay.Date.AddHours(NotificationsReminders.kPushLowerHourLimit);
    }
}
