// Stand-in for the Android local notifications plug-in (the device's notifications): plain; keeps the scheduled
// notifications in a list and logs them.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
    public class Action
    {
    }

    public class Entry
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Text;
    }

    public static readonly List<Entry> Scheduled = new List<Entry>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null,
        string channel = "default", params Action[] actions)
    {
        // Only id, delay, title and text are kept here; colour, sound, vibration, lights, icons,
        // channel and actions are ignored, and no notification reaches the device, where the
        // plug-in would schedule one.
        Scheduled.Add(new Entry { Id = id, Delay = delay, Title = title, Text = message });
        Debug.Log("LocalNotification.SendNotification #" + id + " in " + delay + ": " + title + " / " + message);
    }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor,
        bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null,
        string channel = "default", params Action[] actions)
    {
        SendNotification(id, TimeSpan.FromMilliseconds(delayMs), title, message, bgColor, sound, vibrate, lights,
            bigIcon, soundName, channel, actions);
    }

    public static void CancelNotification(int id)
    {
        int removed = Scheduled.RemoveAll(e => e.Id == id);
        Debug.Log("LocalNotification.CancelNotification #" + id + (removed > 0 ? " (removed " + removed + ")" : ""));
    }

    public static void ClearNotifications()
    {
        Scheduled.Clear();
        Debug.Log("LocalNotification.ClearNotifications");
    }
}
