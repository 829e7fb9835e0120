/*
 * Drops the custom time scale to 0.3, holds it for one real second, then raises it in growing
 * steps until the compound scale passes 1, and snaps it to 1. Pressing Z triggers it.
 */
using System.Collections;
using UnityEngine;

public class TimeSlowDown : MonoBehaviour
{
    public LeanTweenType timeRevertTween;

    public float expK = 0.01f;

    public bool isEnabled = true;

    private Coroutine slowDownRoutine;
    
    public void TimeSlow()
    {
        // Stopping the running routine first means a new slowdown starts again from 0.3, instead
        // of two routines raising the scale together.
        if (slowDownRoutine != null)
            StopCoroutine(slowDownRoutine);
        if (isEnabled)
        {
            slowDownRoutine = StartCoroutine(SlowDownAndRevert());
        }
    }

    IEnumerator SlowDownAndRevert()
    {
        TimeManager.CustomTimeScale = 0.3f;
        yield return new WaitForSecondsRealtime(1f);


        var step = expK;

        while(TimeManager.CompoundTimeScale() <= 1f)
        {
            yield return new WaitForSecondsRealtime(0.1f);
            // The steps grow in a straight line: with expK at 0.01, the scale rises by 0.02, 0.03,
            // 0.04 and so on every tenth of a real second.
            step += expK;
            TimeManager.CustomTimeScale += step;
        }

        TimeManager.CustomTimeScale = 1;
    }

    void Start()
    {
    }

    void TimeTween(float val)
    {
        TimeManager.CustomTimeScale = val;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            TimeSlow();
        }
    }
}
