/*
 * Raises the inspector event and an optional callback each time the accumulated scaled or real
 * time reaches the interval; the component ticks while enabled and stops when disabled.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Ticker : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onTick;
    private Action onTickHandler;

    [SerializeField]
    private float tickInterval;
    private float tickTimer;

    [SerializeField]
    private bool useRealTime;
    private float lastRealTime;

    public void SetTimer(float aTime)
    {
        tickTimer = aTime;
    }

    public void StartTicker(float aTimeInterval, Action aOnTick = null)
    {
        // Sampling the clock here keeps the first real-time frame from counting all the time since
        // startup.
        lastRealTime = Time.realtimeSinceStartup;
        tickTimer = 0;
        tickInterval = aTimeInterval;
        enabled = true;
        onTickHandler = aOnTick;
    }

    public void StopTicker()
    {
        enabled = false;
    }

    public static Ticker CreateAndStartTicker(float aTime, Action aOnTick, bool aRealTime)
    {
        GameObject go = new GameObject("Ticker");
        Ticker ticker = go.AddComponent<Ticker>();
        ticker.useRealTime = aRealTime;
        ticker.StartTicker(aTime, aOnTick);
        return ticker;
    }

    // Update is called once per frame
    void Update()
    {
        // Real time ignores Time.timeScale.
        float tickAmount = useRealTime ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
        tickTimer += tickAmount;
        lastRealTime = Time.realtimeSinceStartup;
        if (tickTimer >= tickInterval)
        {
            // Overshoot is dropped: with an interval of 0.5 and 0.2-second frames, ticks fire at
            // 0.6 and then at 1.2, not every 0.5.
            tickTimer = 0;

            if (onTick != null)
                onTick.Invoke();

            if (onTickHandler != null)
                onTickHandler();
        }
    }
}
