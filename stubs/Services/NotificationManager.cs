// Stand-in for the Simple Android Notifications plugin (local reminders): keeps and prints the
// schedule.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Send ignores smallIconColor and schedules nothing; the delay only appears in the log.
    /// </summary>
    public static class NotificationManager
    {
        static List<string> scheduled = new List<string>();

        public static void Send(TimeSpan delay, string title, string message, Color smallIconColor)
        {
            scheduled.Add(title + ": " + message);
            Debug.Log("Notification in " + delay + " (" + scheduled.Count + " scheduled): " + title + ": " + message);
        }

        public static void CancelAll()
        {
            Debug.Log("Notifications cancelled: " + scheduled.Count);
            scheduled.Clear();
        }
    }
}
