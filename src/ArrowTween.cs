using UnityEngine;

public class ArrowTween : MonoBehaviour
{
        public float yOffset = 2;

        public float tweenTime = 1;

        public LeanTweenType ease = LeanTweenType.easeInCubic;

        private float initialY;

        /// <summary>
        /// Zero doubles as "not yet captured", so an arrow whose real resting Y is 0 re-reads its
        /// position on every enable.
        /// </summary>
        private void OnEnable()
        {
                if (initialY == 0)
                        initialY = transform.localPosition.y;

                // Starts yOffset above rest and ping-pongs down to rest; z is forced to 0.
                transform.localPosition = new Vector3(transform.localPosition.x,
                        initialY + yOffset,
                        0);


                LeanTween.moveLocalY(gameObject, initialY, tweenTime)
                        .setLoopPingPong()
                        .setRepeat(-1)
                        .setEase(ease);
        }

        /// <summary>
        /// Cancels the endless loop so it does not keep running while the object is disabled.
        /// </summary>
        private void OnDisable()
        {
                LeanTween.cancel(gameObject);
        }
}
