// Stand-in for Notifications (local notifications plugin): keeps the scheduled notifications.
using System.Collections.Generic;
using UnityEngine;

public static class Notifications
{
    public class Scheduled
    {
        public int id;
        public int delayMinutes;
        public string title;
        public string message;
        public Color32 color;
        public bool sound;
        public bool vibrate;
        public bool lights;
    }

    public static readonly List<Scheduled> scheduled = new List<Scheduled>();

    /// <summary>
    /// Only records the notification, replacing one with the same id, and logs it; nothing is shown
    /// on the device.
    /// </summary>
    public static void ScheduleLocalNotificationAndroid(int id, int delayMinutes, string title, string message, Color32 color, bool sound, bool vibrate, bool lights)
    {
        scheduled.RemoveAll(n => n.id == id);
        var notification = new Scheduled();
        notification.id = id;
        notification.delayMinutes = delayMinutes;
        notification.title = title;
        notification.message = message;
        notification.color = color;
        notification.sound = sound;
        notification.vibrate = vibrate;
        notification.lights = lights;
        scheduled.Add(notification);
        Debug.Log("Notifications: #" + id + " in " + delayMinutes + " min: " + title + ": " + message);
    }

    public static void ClearLocalNotifications()
    {
        scheduled.Clear();
        Debug.Log("Notifications: cleared");
    }
}
