/// <summary>
/// Log level held in OpsDebugOptions.logMode: Off, Critical or Verbose.
/// </summary>
public enum LogModeType
{
    Off,
    Critical,
    Verbose
}
