// Stand-in for a mobile analytics SDK (AnalyticsAgent; the game's AnalyticsManager reports through it): no network; a session and each event it would send are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnalyticsAgent
{
    public static void StartSession(string apiKey)
    {
        Debug.Log("Analytics: session started");
    }

    public static void LogEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        string text = parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        Debug.Log("Analytics: " + eventName + text);
    }
}
