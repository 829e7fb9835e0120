// Stand-in for the Simple Android Notifications plugin: a plain stand-in that keeps the scheduled notifications in a list until they are cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Message }

    public class ScheduledNotification
    {
        public int Id;
        public DateTime Time;
        public string Title;
        public string Message;
    }

    public static class NotificationManager
    {
        public static List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        public static int NextId = 1;

        /// <summary>Schedules a notification after the delay and returns its id.</summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            ScheduledNotification n = new ScheduledNotification { Id = NextId++, Time = DateTime.Now + delay, Title = title, Message = message };
            Scheduled.Add(n);
            Debug.Log("Notification " + n.Id + " at " + n.Time.ToString("yyyy-MM-dd HH:mm:ss") + ": " + title + " - " + message);
            return n.Id;
        }

        public static void CancelAll()
        {
            Debug.Log("Notifications: " + Scheduled.Count + " cancelled");
            Scheduled.Clear();
        }
    }
}
