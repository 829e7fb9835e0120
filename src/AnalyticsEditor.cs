/*
 * Implements IAnalytics by only logging each event name through OperationalManager.Log with a
 * prefix; the parameter dictionaries are ignored and nothing else is done.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

using Debug = UnityEngine.Debug;

public class AnalyticsEditor : IAnalytics
{
    public void LogSimpleEvent(string eventName, IDictionary<string, object> eventParams)
    {
        OperationalManager.Log("Fake Log simple event: " + eventName);
    }

    /// <summary>
    /// No start time is stored, so LogTimedEventEnd computes no duration.
    /// </summary>
    public void LogTimedEvent(string eventName, IDictionary<string, object> eventParams)
    {
        OperationalManager.Log("Fake Log timed event: " + eventName);
    }

    public void LogTimedEventEnd(string eventName, IDictionary<string, object> eventParams)
    {
        OperationalManager.Log("Fake Log timed event end: " + eventName);
    }
}
