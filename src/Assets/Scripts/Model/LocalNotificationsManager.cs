/*
 * Schedules "come back" local notifications when the app is paused or quit. It stays silent until
 * PushTriggerCounter, raised once per collected reward and capped at 3, reaches 2. Each pause or
 * quit cancels every pending notification. A pause or quit then schedules one notification for
 * each configured day that still lies in the future, measured from the first activity; a resume
 * only cancels. Times outside the allowed hours are moved forward. Notification ids count up from
 * LastLocalNotificationId, which is saved with GameData.
 */
using System;
using UnityEngine;

public class LocalNotificationsManager : MonoBehaviour
{
    private bool justStarted;
    private System.Random generator;
    GameData gameData;

    private void Awake()
    {
        DontDestroyOnLoad(this);

        generator = new System.Random();
        gameData = GameData.Instance;

        if (GameData.Instance.PushTriggerCounter < 2)
            return;

        ClearAllNotifications();
    }

    private void Start()
    {
        gameData = GameData.Instance;
    }

    public static void RegisterForLocalPush()
    {
        // Increments first and then caps, so a counter at 3 becomes 4 and is clamped back to 3.
        // The new value is not saved here.
        GameData.Instance.PushTriggerCounter = Math.Min(++GameData.Instance.PushTriggerCounter, 3);
    }

    private void OnApplicationPause(bool paused)
    {
        if (Debug.isDebugBuild)
            Debug.Log("Paused: "+paused);
        
        if (GameData.Instance.PushTriggerCounter < 2)
            return;

        ClearAllNotifications();

        // On resume (paused false), pending notifications are only cleared.
        if (paused)
            ScheduleComeBackNotifications();
    }

    private void OnApplicationQuit()
    {
        if (GameData.Instance.PushTriggerCounter < 2)
            return;

        ClearAllNotifications();
        ScheduleComeBackNotifications();
    }

    private void ScheduleComeBackNotifications()
    {
        try
        {
            DateTime now = DateTime.Now;

            foreach (int day in Constants.NotificationsReminders.kComeBackDays)
            {
                // The delay is measured from FirstActivity, not from now. A reminder on day 3 for
                // a player who started two days ago fires one day from now. Days already passed
                // give a non-positive delay and are skipped.
                int addingTime = day * Constants.TimeConstants.SECONDS_IN_DAY;
                double timeDifference = (now - gameData.FirstActivity).TotalSeconds;
                double delay = (addingTime- timeDifference);
                
                if (delay > 0)
                {
                    ScheduleNotificationAfter(delay, "Crashy Cops!", Loc.Get(GetRandomComeBackMsg()), false);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning("ScheduleComebackNotifications failed due to: "+ex);
        }
    }

    private string GetRandomComeBackMsg()
    {
        var list = Constants.NotificationsReminders.NotificationsI2Keys;
        var random = generator.Next(list.Count);
        return list[random];
    }

    /// <summary>
    /// A time outside the allowed hours is either dropped (when the flag is true) or pushed into
    /// the allowed window. The delay is truncated to whole seconds, and the id counter is saved
    /// after each notification is sent.
    /// </summary>
    void ScheduleNotificationAfter(double seconds, string header, string message, bool forgetAboutAbortedPush)
    {
        if (!IsAllowedTime(seconds))
        {
            if (forgetAboutAbortedPush)
                return;

            seconds += GetAllowedDeltaTime(seconds);
        }

        if (string.IsNullOrEmpty(header))
        {
            Debug.LogWarning(header + " is null or empty! No notifications will be sent.");
            return;
        }

        if (string.IsNullOrEmpty(message))
        {
            Debug.LogWarning(message + " is null or empty! No notifications will be sent.");
            return;
        }

        LocalNotification.SendNotification(gameData.LastLocalNotificationId, new TimeSpan(0, 0, (int)seconds), 
            header, message, new Color32(0xff, 0xff, 0xff, 255), true, true, true, "app_icon", null, "default",
            new LocalNotification.Action[0]);
        gameData.LastLocalNotificationId++;
        gameData.Save();
    }

    private void ClearAllNotifications()
    {
        try
        {
            LocalNotification.ClearNotifications();

            // Cancels every id from the last used one down to 0, then restarts numbering at 0.
            for (int i = gameData.LastLocalNotificationId; i >= 0; i--)
            {
                LocalNotification.CancelNotification(i);
            }

            gameData.LastLocalNotificationId = 0;
            gameData.Save();

            Debug.LogWarning("ClearAllNotifications.");
        }
        catch (Exception ex)
        {
            Debug.LogWarning("ClearAllNotifications failed due to: " + ex);
        }
    }

    /// <summary>
    /// Allowed when the target hour is at least the lower limit and strictly below the upper limit.
    /// </summary>
    private bool IsAllowedTime(double delay)
    {
        var time = DateTime.Now.AddSeconds(delay);
        var isAllowedTime = (time.Hour >= Constants.NotificationsReminders.kPushLowerHourLimit && time.Hour < Constants.NotificationsReminders.kPushHigherHourLimit);
        return isAllowedTime;
    }

    /// <summary>
    /// An hour h below the lower limit L gets L minus h hours added. An hour at or above the upper
    /// limit gets hours-in-day minus h plus L, which lands on hour L of the next day. Minutes are
    /// kept, so 23:40 becomes L:40.
    /// </summary>
    private double GetAllowedDeltaTime(double delay)
    {
        var time = DateTime.Now.AddSeconds(delay);

        var toNine = Constants.NotificationsReminders.kPushLowerHourLimit - time.Hour;
        var toMidNight = (Constants.NotificationsReminders.kHoursInDay - time.Hour) + Constants.NotificationsReminders.kPushLowerHourLimit;
        var fullAddTime = time.Hour < Constants.NotificationsReminders.kPushLowerHourLimit ? toNine : (time.Hour >= Constants.NotificationsReminders.kPushHigherHourLimit ? toMidNight : 0);

        var newTime = time.AddHours(fullAddTime);
        var newDelay = newTime - time;

        return newDelay.TotalSeconds;
    }
}
