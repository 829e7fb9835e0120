using System.Collections.Generic;

/// <summary>
/// Hands the game's analytics events to the back end given in Init.
/// </summary>
public class AnalyticsManager : PersistentSelfGeneratingSingleton<AnalyticsManager>
{
	private IAnalytics analyticsService = null;

	public void Init(IAnalytics analyticsServiceArg)
	{
		analyticsService = analyticsServiceArg;
	}

	public void LogSimpleEvent(Anl.Event eventName, Dictionary<string, object> parameters)
	{
		// Events raised before Init (the splash runs before the SDK is ready) are only logged.
		if (analyticsService != null)
			analyticsService.LogSimpleEvent(eventName.ToString(), parameters);
		else
			OperationalManager.Log("Analytics Service is null! Event not sent: " + eventName);
	}

	public void LogTimedEvent(string eventName)
	{
		if (analyticsService != null)
			analyticsService.LogTimedEvent(eventName, null);
		else
			OperationalManager.Log("Analytics Service is null! Event not sent: " + eventName);
	}

	public void LogEndTimedEvent(string eventName)
	{
		if (analyticsService != null)
			analyticsService.LogTimedEventEnd(eventName, null);
		else
			OperationalManager.Log("Analytics Service is null! Event not sent: " + eventName);
	}
}
