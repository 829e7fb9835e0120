using System.Collections.Generic;

/// <summary>
/// Analytics back end used by AnalyticsManager.
/// </summary>
public interface IAnalytics
{
    void LogSimpleEvent(string eventName, IDictionary<string, object> eventParams);
    void LogTimedEvent(string eventName, IDictionary<string, object> eventParams);
    void LogTimedEventEnd(string eventName, IDictionary<string, object> eventParams);
}
