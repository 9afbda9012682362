// Stand-in for the analytics service of the first kind: keeps the events it is sent (nothing leaves the machine).
using System.Collections.Generic;

/// <summary>
/// Keeps every logged event, timed or not.
/// </summary>
public class FlurryAnalytics
{
    /// <summary>One logged event.</summary>
    public class LoggedEvent
    {
        public string name;
        public string[] parameters;
    }

    static readonly FlurryAnalytics instance = new FlurryAnalytics();

    public readonly List<LoggedEvent> Events = new List<LoggedEvent>();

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
        Events.Add(new LoggedEvent { name = eventName, parameters = parameters });
    }

    public void LogTimedEvent(string eventName)
    {
        Events.Add(new LoggedEvent { name = eventName, parameters = new string[0] });
    }

    public void EndTimedEvent(string eventName)
    {
    }
}
