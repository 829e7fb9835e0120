/*
 * Pauses all LeanTween tweens on this object when TimeManager reports time paused or slowed down,
 * and resumes them on resume. Subscriptions follow the enabled state, so the static events stop
 * calling this object once it is disabled.
 */
using UnityEngine;

public class PauseableLeanTween : MonoBehaviour {

	protected void OnEnable () {

        TimeManager.onTimePaused += PauseTween;
        TimeManager.onTimeSlowedDown += PauseTween;
        
        TimeManager.onTimeResumed += ResumeTween;
	}
	
	protected void OnDisable() {

        TimeManager.onTimePaused -= PauseTween;
        TimeManager.onTimeSlowedDown -= PauseTween;

        TimeManager.onTimeResumed -= ResumeTween;
    }

    protected void PauseTween() {
        LeanTween.pause(this.gameObject);
    }

    protected void ResumeTween() {
        LeanTween.resume(this.gameObject);
    }
}
