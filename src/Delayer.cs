using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Delayer : MonoBehaviour
{
        [SerializeField]
        private LeanTweenType easeType = LeanTweenType.easeOutBack;

        [SerializeField]
        private float secondsToDelay;

        [Header("Scaling")]
        [SerializeField]
        private float secondsToAppear;

        [Header("Counting")]
        [SerializeField]
        private bool countAmount;

        [SerializeField]
        private LeanTweenType countEase = LeanTweenType.easeOutCirc;

        [SerializeField]
        private float secondsToCount;

        public AudioSource audioSource;

        /// <summary>
        /// Runs one of two entrance effects on each enable, both after secondsToDelay. In count
        /// mode, the number in the TextMeshPro label counts up from 0. Otherwise the object scales
        /// up from zero. Either path ends in DoComplete, which plays the audio source if one is set
        /// and sound is on in the saved data.
        /// </summary>
        private void OnEnable()
        {
                if (countAmount) {

                        TextMeshProUGUI amountLabel = GetComponent<TextMeshProUGUI>();
                        // The target is parsed from the label's current text on every enable, so
                        // that text must be a plain integer at that moment.
                        float targetAmount = int.Parse(amountLabel.text);
                        amountLabel.text = string.Empty;

                        // A target of 0 or 1 counts in a fixed 0.1 s, and larger values take
                        // secondsToCount.
                        var duration = targetAmount > 1 ? secondsToCount : 0.1f;

                        LeanTween.value(gameObject,
                                        (float value) =>
                                        {
                                                // Casting to int drops the fraction, so the label
                                                // shows whole numbers only and reaches the target on
                                                // the last step.
                                                amountLabel.text = ((int)value).ToString();
                                        }, 0f, targetAmount, duration)
                                .setEase(countEase)
                                .setDelay(secondsToDelay)
                                .setOnComplete(DoComplete);
                }
                else {

                        transform.localScale = Vector3.zero;

                        LeanTween.scale(gameObject, Vector3.one, secondsToAppear)
                                .setEase(easeType)
                                .setDelay(secondsToDelay)
                                .setOnComplete(DoComplete);
                }
        }

        private void DoComplete()
        {
                // The sound is skipped when no source is assigned or sound is off in the saved
                // data.
                if (audioSource != null && SaveManager.Data.isSoundOn) {
                        audioSource.Play();
                }
        }
}
