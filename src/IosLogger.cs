/*
 * RegisterLogger hooks LogToiOS to Unity's log event, passing each message, stack trace and type.
 */
using UnityEngine;

public class IosLogger
{
    public static void RegisterLogger()
    {
        Application.logMessageReceived += LogToiOS;
    }

    public static void LogToiOS(string logString, string stackTrace, LogType type)
    {

    }
}
