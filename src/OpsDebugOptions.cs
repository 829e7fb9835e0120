using System;
using UnityEngine;

/// <summary>
/// Per-manager log settings read by OperationalManager.Log.
/// </summary>
[Serializable]
public class OpsDebugOptions
{
    public LogModeType logMode;
    public Color logColor;
}
