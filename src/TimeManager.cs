/*
 * Keeps a game-wide time scale separate from Unity's Time.timeScale and raises events when it is
 * set; CompoundTimeScale multiplies the two, e.g. 0.5 × 2 = 1.
 */
using System;
using UnityEngine;

public static class TimeManager
{
    /// <summary>
    /// The time scale that not in direct relation to Unity's time engine.
    /// </summary>
    public static float CustomTimeScale { 
        get { return customTimeScale; }
        // Events fire before the value is stored; 0 raises both slowed-down and paused, 1 raises
        // resumed even if unchanged, and values above 1 raise nothing.
        set {
            if (value == 1f) {
                if (onTimeResumed != null) onTimeResumed();
            }
            else {
                if (value < 1f && onTimeSlowedDown != null) onTimeSlowedDown();
                if (value == 0 && onTimePaused != null) onTimePaused();
            }

            customTimeScale = value;
        } 
    }

    static float customTimeScale = 1f;

    public static float CompoundTimeScale() {
        return customTimeScale * Time.timeScale;
    }

    public static Action onTimePaused;
    public static Action onTimeResumed;
    public static Action onTimeSlowedDown;
}
