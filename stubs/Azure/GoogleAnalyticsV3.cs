// Stands in for the Google Analytics plug-in's GoogleAnalyticsV3 tracker: it only logs.
using UnityEngine;

public class GoogleAnalyticsV3
{
    // "category/action/label/value" of the last event, for tests.
    public string LastEvent { get; private set; }

    public void StartSession() { Debug.Log("Analytics: session started"); }

    public void LogEvent(string category, string action, string label, long value)
    {
        LastEvent = category + "/" + action + "/" + label + "/" + value;
        Debug.Log("Analytics: " + LastEvent);
    }
}
