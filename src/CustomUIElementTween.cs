/*
 * Each enable scales the object from zero up to full size with LeanTween, using the set ease and
 * delay.
 */
using UnityEngine;

public class CustomUIElementTween : MonoBehaviour
{
        [SerializeField]
        private LeanTweenType ease = LeanTweenType.easeOutBack;

        [SerializeField]
        private float duration = 1f;

        [SerializeField]
        private float delay;

        private Transform trans;

        private void Awake()
        {
                trans = transform;
        }

        private void OnEnable()
        {
                trans.localScale = Vector3.zero;

                // setUseFrames(true) makes LeanTween count duration and delay in frames instead of
                // seconds.
                LeanTween.scale(gameObject, Vector3.one, duration)
                        .setDelay(delay)
                        .setEase(ease)
                        .setUseFrames(true);
        }
}
