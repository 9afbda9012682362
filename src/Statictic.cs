/*
 * Forwards analytics events to the FlurryAnalytics singleton through static helpers, and
 * EventNames holds the shared event ids. LogTimedEvent and EndTimedEvent take the same id to
 * bracket a timed event.
 */
using UnityEngine;

public class Statictic
{
    public static class EventNames
    {
        public static readonly string Death = "death";
        public static readonly string ScoreDetail = "Score_Detail";
        public static readonly string Score = "Score";
    }

    public static void LogEvent(string eventId)
    {
        FlurryAnalytics.Instance().LogEvent(eventId);
    }

    public static void LogEvent(string eventId, int amount)
    {
        // The count is sent as a single parameter string, so an amount of 5 becomes "amount:5".
        FlurryAnalytics.Instance().LogEvent(eventId, new string[] { "amount:" + amount }, false);
    }

    public static void LogEvent(string eventId, string[] param)
    {
        FlurryAnalytics.Instance().LogEvent(eventId, param, false);
    }

    public static void LogTimedEvent(string eventId)
    {
        FlurryAnalytics.Instance().LogTimedEvent(eventId);
    }

    public static void EndTimedEvent(string eventId)
    {
        FlurryAnalytics.Instance().EndTimedEvent(eventId);
    }

}
