/*
 * Bobs an object up and down forever while it is enabled, using a LeanTween ping-pong between a
 * raised Y and its resting Y, and cancels that tween when the object is disabled.
 */
using UnityEngine;

public class ArrowTween : MonoBehaviour
{
        public float yOffset = 2;

        public float tweenTime = 1;

        public LeanTweenType ease = LeanTweenType.easeInCubic;

        private float initialY;

        private bool initialYCaptured;

        /// <summary>
        /// The resting Y is read on the first enable only, so an arrow disabled mid-tween keeps its
        /// rest.
        /// </summary>
        private void OnEnable()
        {
                if (!initialYCaptured)
                {
                        initialY = transform.localPosition.y;
                        initialYCaptured = true;
                }

                // Starts the arrow yOffset above rest and forces local z to 0, so each enable
                // begins at the top of the bob.
                transform.localPosition = new Vector3(transform.localPosition.x,
                        initialY + yOffset,
                        0);


                // A repeat of -1 with ping-pong loops between rest and raised until the tween is
                // cancelled.
                LeanTween.moveLocalY(gameObject, initialY, tweenTime)
                        .setLoopPingPong()
                        .setRepeat(-1)
                        .setEase(ease);
        }

        private void OnDisable()
        {
                // Cancelling here keeps repeated enables from stacking several endless tweens on
                // one object.
                LeanTween.cancel(gameObject);
        }
}
