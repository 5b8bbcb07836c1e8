// Stands in for the local-notification plug-in: scheduled notifications are kept in a list (no
// device shows them) and printed when scheduled; CancelAll clears them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public static class NotificationManager {
    public class Notification {
        public readonly TimeSpan delay;
        public readonly DateTime time;   // when it would show
        public readonly string title;
        public readonly string message;
        public readonly Color smallIconColor;
        public readonly NotificationIcon icon;

        internal Notification(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon icon) {
            this.delay = delay;
            time = DateTime.Now + delay;
            this.title = title;
            this.message = message;
            this.smallIconColor = smallIconColor;
            this.icon = icon;
        }
    }

    static readonly List<Notification> scheduled = new List<Notification>();

    public static ReadOnlyCollection<Notification> Scheduled { get { return scheduled.AsReadOnly(); } }

    public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon icon) {
        Notification n = new Notification(delay, title, message, smallIconColor, icon);
        scheduled.Add(n);
        Debug.Log("Notification scheduled for " + n.time.ToString("yyyy-MM-dd HH:mm:ss") + " (in " + (int)delay.TotalSeconds + " s) [" + icon + "] " + title + ": " + message);
    }

    public static void CancelAll() {
        if (scheduled.Count > 0) Debug.Log("Notifications cancelled: " + scheduled.Count);
        scheduled.Clear();
    }
}
