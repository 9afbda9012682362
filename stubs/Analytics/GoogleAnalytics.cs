// Stand-in for the analytics service of the second kind: keeps the event hits it is sent (nothing leaves the machine).
using System.Collections.Generic;

/// <summary>
/// Gives the client that sends hits.
/// </summary>
public static class GoogleAnalytics
{
    public static GoogleAnalyticsClient Client { get; } = new GoogleAnalyticsClient();
}

/// <summary>
/// Keeps every event hit.
/// </summary>
public class GoogleAnalyticsClient
{
    /// <summary>One event hit.</summary>
    public class EventHit
    {
        public string category;
        public string action;
        public string label;
        public int value;
    }

    public readonly List<EventHit> Hits = new List<EventHit>();

    public void SendEventHit(string category, string action, string label, int value, bool nonInteraction)
    {
        Hits.Add(new EventHit { category = category, action = action, label = label, value = value });
    }
}
