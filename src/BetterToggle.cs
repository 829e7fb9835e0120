/*
 * A two-button toggle: exactly one of buttonOn and buttonOff is active, and that active flag is
 * the toggle's value. Clicking the visible button flips the value and raises onValueChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BetterToggle : MonoBehaviour
{
        [SerializeField]
        private Button buttonOn;

        [SerializeField]
        private Button buttonOff;

        public Action<bool> onValueChanged;

        void Awake()
        {
                buttonOn .onClick.AddListener(OnOn);
                buttonOff.onClick.AddListener(OnOff);
        }

        public bool isOn
        {
                // The value is read back from buttonOn's own active flag, so no separate bool can
                // drift out of step.
                get { return buttonOn.gameObject.activeSelf; }
                set { SetValue(value); }
        }

        /// <summary>
        /// Raises onValueChanged on every call, even when the value does not change.
        /// </summary>
        private void SetValue(bool aValue)
        {
                buttonOn .gameObject.SetActive(aValue);
                buttonOff.gameObject.SetActive(!aValue);

                if (onValueChanged != null)
                        onValueChanged(aValue);
        }

        /// <summary>
        /// Clicking the on button, visible while the toggle is true, switches it to false, and the
        /// off button does the reverse.
        /// </summary>
        private void OnOn()
        {
                SetValue(false);
        }

        private void OnOff()
        {
                SetValue(true);
        }
}
