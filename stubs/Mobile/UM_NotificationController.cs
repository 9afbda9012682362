// Stand-in for the mobile plugins: local notifications of the phone (kept here, never shown).
using System.Collections.Generic;

/// <summary>
/// Keeps the scheduled local notifications.
/// </summary>
public class UM_NotificationController : SA_Singleton<UM_NotificationController>
{
    /// <summary>One scheduled notification.</summary>
    public class Notification
    {
        public int id;
        public string title;
        public string message;
        public int seconds;
    }

    public readonly List<Notification> Scheduled = new List<Notification>();
    int lastId;

    /// <summary>Schedules a notification seconds from now and returns its id.</summary>
    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        lastId++;
        Scheduled.Add(new Notification { id = lastId, title = title, message = message, seconds = seconds });
        return lastId;
    }

    public void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
    }
}
