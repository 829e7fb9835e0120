/*
 * Swaps between a default and a pressed child visual while a Selectable is held down, and only
 * while that Selectable is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class CustomButtonPressBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
        private Selectable btn;

        [SerializeField]
        private GameObject defaultButton;

        [SerializeField]
        private GameObject pressedButton;

        public void OnPointerDown(PointerEventData eventData)
        {
                // A non-interactable Selectable leaves the visuals alone on both press and
                // release.
                if (btn.interactable) {
                        ChangeState(true);
                }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
                if (btn.interactable) {
                        ChangeState(false);
                }
        }

        private void Awake()
        {
                btn = GetComponent<Selectable>();
        }

        /// <summary>
        /// Exactly one of the two visuals is active after each call.
        /// </summary>
        private void ChangeState(bool isPressed)
        {
                defaultButton.SetActive(!isPressed);
                pressedButton.SetActive(isPressed);
        }
}
