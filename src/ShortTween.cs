/*
 * Coroutines that report a value moving from start to end over a duration, once per frame, to a
 * callback; the caller must run them with StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class ShortTween
{
    public static IEnumerator Play(float duration, float startValue, float endValue, Action<float> callback)
    {
        float start = Time.time;
        float end = start + duration;

        float durationInv = 1f / duration;
        float startMulDurationInv = start / duration;
        

        for (float t = Time.time; t < end; t = Time.time)
        {
            // t times durationInv minus startMulDurationInv equals (t - start) / duration; with
            // duration 2 and start 10, time 11 gives 0.5.
            callback(Mathf.Lerp(startValue, endValue, t * durationInv - startMulDurationInv));
            yield return null;
        }

        // just to make sure we have a clean exit value
        callback(endValue);
    }

    public static IEnumerator Play(float duration, Action<float> callback)
    {
        return Play(duration, 0, 1, callback);
    }
}
