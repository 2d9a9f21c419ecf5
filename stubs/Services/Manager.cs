// Stand-in for the UTNotifications plugin's Manager and Button: no device notifications here; the
// scheduled local notifications are kept in a list the host can show.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
    /// A button on a notification (none are used).
    public class Button
    {
    }

    public class Manager
    {
        public class ScheduledNotification
        {
            public int id;
            public string title;
            public string text;
            public DateTime dueTime;
        }

        public static Manager Instance { get; } = new Manager();

        /// Pending notifications, in the order scheduled.
        public readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();

        public bool Initialized { get; private set; }

        public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
        {
            Initialized = true;
            return true;
        }

        /// Replaces any pending notification with the same id.
        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData, string notificationProfile, int badgeNumber, ICollection<Button> buttons)
        {
            CancelNotification(id);
            Scheduled.Add(new ScheduledNotification { id = id, title = title, text = text, dueTime = DateTime.Now.AddSeconds(triggerInSeconds) });
        }

        public void CancelNotification(int id)
        {
            Scheduled.RemoveAll(n => n.id == id);
        }
    }
}
