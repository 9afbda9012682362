// Stand-in for the analytics service of the first kind: keeps the events it is sent (nothing leaves the machine).
using System.Collections.Generic;

/// <summary>
/// Keeps every logged event, timed or not, and the timed events that were ended.
/// </summary>
public class FlurryAnalytics
{
    /// <summary>One logged event.</summary>
    public class LoggedEvent
    {
        public string name;
        public string[] parameters;
        public bool timed;
    }

    static readonly FlurryAnalytics instance = new FlurryAnalytics();

    public readonly List<LoggedEvent> Events = new List<LoggedEvent>();
    public readonly List<string> EndedTimedEvents = new List<string>();

    public static FlurryAnalytics Instance()
    {
        return instance;
    }

    public void LogEvent(string eventName)
    {
        Events.Add(new LoggedEvent { name = eventName, parameters = new string[0] });
    }

    public void LogEvent(string eventName, string[] parameters, bool timed)
    {
        Events.Add(new LoggedEvent { name = eventName, parameters = parameters, timed = timed });
    }

    public void LogTimedEvent(string eventName)
    {
        Events.Add(new LoggedEvent { name = eventName, parameters = new string[0], timed = true });
    }

    public void EndTimedEvent(string eventName)
    {
        EndedTimedEvents.Add(eventName);
    }
}
