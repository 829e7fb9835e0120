/*
 * Fades a full-screen image from clear to opaque over a given time, optionally locking the
 * controller's input at the start and unlocking it at the end. When the fade time has passed, a
 * real-time coroutine hides the image and clears isBusy. Until then, further FadeIn calls are
 * ignored. The image's colour from Awake keeps its RGB, and only alpha changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Fader : MonoBehaviour
{
        public Image image;
        public LeanTweenType ease;

        private Color color;

        [SerializeField]
        private Controller controller;

        private bool isBusy;

        private void Awake()
        {
                color = image.color;
        }

        public void FadeIn(float duration, bool lockInput, bool unlockInputOnFinish, Action onComplete = null)
        {
                // A call made while a fade is running is dropped, including its onComplete
                // callback.
                if (isBusy) {
                        return;
                }

                isBusy = true;
                color.a = 0;
                image.color = color;
                image.enabled = true;

                // Estimated time makes the tween ignore the time scale, and the coroutine waits in
                // real time too, so with a paused time scale the hide and unlock still arrive.
                LeanTween.value(gameObject, SetAlpha, 0, 1, duration)
                        .setOnComplete(onComplete)
                        .setEase(ease).setUseEstimatedTime(true);

                // At the same time as the tween ends, the coroutine disables the image, so a
                // fade-in ends with the image hidden instead of left opaque.
                StartCoroutine(OnCompleteFadeIn(duration, unlockInputOnFinish));
                
                // Input is locked only after the tween and coroutine have started, and it is
                // unlocked only if the caller asked for that.
                if (lockInput) { 
                        controller.controlEnabled = false;
                }
        }

        public void Hide()
        {
                image.enabled = false;
        }

        private System.Collections.IEnumerator OnCompleteFadeIn(float duration, bool unlockInputOnFinish)
        {
                yield return new WaitForSecondsRealtime(duration);

                if (unlockInputOnFinish) {
                        controller.controlEnabled = true;
                }

                Hide();
                isBusy = false;
        }

        private void SetAlpha(float alpha)
        {
                color.a = alpha;
                image.color = color;
        }
}
