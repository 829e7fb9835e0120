/*
 * Counts a duration down each frame, scaled by speed, and on reaching zero invokes the inspector
 * UnityEvent and the code callback, disables itself and optionally destroys its GameObject. The
 * static factories create a self-destroying timer object; StartTimer arms or rearms an existing
 * one, and an optional tick callback reports whole-second changes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Timer : MonoBehaviour {

    public delegate void EventHandlerTimerExpired();

    [SerializeField] UnityEvent onTimerExpired;

    public float speed = 1.5f;
    [SerializeField] bool destroyOnExpired;
    [SerializeField] bool useRealTime = true;

	public float TimeRemaining
	{
		get { return timeRemaining; }
		set { timeRemaining = value; }
	}

    float lastRealTime;
	float timeRemaining;

    EventHandlerTimerExpired onTimerExpiredHandler;
    Action<int> onSecondPassed;
    int lastSecond;

    /// <summary>
    /// Creates and starts a blank timer gameobject with a Timer component.
    /// </summary>
    public static Timer CreateAndStartTimer(float aTime, EventHandlerTimerExpired aOnTimerExpired, bool aRealTime = false) {
        GameObject go = new GameObject("Timer");
        Timer timer = go.AddComponent<Timer>();
        timer.destroyOnExpired = true;
        timer.useRealTime = aRealTime;
        timer.StartTimer(aTime, aOnTimerExpired, null);
        return timer;
    }

    public static Timer CreateAndStartTimer(float aTime, EventHandlerTimerExpired aOnTimerExpired, Action<int> aOnTick, bool aRealTime) {
        GameObject go = new GameObject("Timer");
        Timer timer = go.AddComponent<Timer>();
        timer.destroyOnExpired = true;
        timer.useRealTime = aRealTime;
        timer.StartTimer(aTime, aOnTimerExpired, aOnTick);
        return timer;
    }

    /// <summary>
    /// Keeps the previous callbacks and lastSecond; resetting lastRealTime keeps any stopped
    /// interval out of the first real-time delta.
    /// </summary>
    public void StartTimer(float aTime) {
        lastRealTime = Time.realtimeSinceStartup;
        this.timeRemaining = aTime;
        enabled = true;
    }
	
	public void StartTimer(float aTime, EventHandlerTimerExpired aOnTimerExpired, Action<int> aOnTick = null) {
        lastRealTime = Time.realtimeSinceStartup;
        this.onTimerExpiredHandler = aOnTimerExpired;
        this.onSecondPassed = aOnTick;
        this.timeRemaining = aTime;
        this.lastSecond = (int)aTime;
        enabled = true;
    }

    public void StopTimer() {
        enabled = false;
	}

    void Update () {
        // Real-time mode measures from lastRealTime, so it ignores Time.timeScale; with speed 1.5
        // a 10-second timer ends after about 6.7 seconds.
        float delta = useRealTime ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;

        timeRemaining -= delta * speed;
        lastRealTime = Time.realtimeSinceStartup;
        // Fires at most once per frame, with the previous whole second: dropping from 3.0 to 2.9
        // reports 3.
        if (lastSecond != (int)timeRemaining && onSecondPassed != null) {
            onSecondPassed(lastSecond);
        }
        lastSecond = (int)timeRemaining;

        // A component enabled before any StartTimer has timeRemaining 0, so it expires on its
        // first Update.
        if (timeRemaining <= 0f) {
            timeRemaining = 0f;
            if (onTimerExpired != null) {
                onTimerExpired.Invoke();
            }
            if (onTimerExpiredHandler != null) {
                onTimerExpiredHandler.Invoke();
            }
            enabled = false;
            if (destroyOnExpired) {
                Destroy(gameObject);
            }
            StopTimer();
        }
    }
}
