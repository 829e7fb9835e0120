/*
 * Clicks the attached Button when a chosen key is released, Escape by default, unless any listed
 * blocker object is active. After invoking the click it also plays the tap sound through the
 * UIInteractablePointerUpTapSound component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonListenToKey : MonoBehaviour
{
        [SerializeField]
        private KeyCode keyCodeToListenTo = KeyCode.Escape;
        private Button btn;

        [SerializeField]
        private GameObject[] blockPollingIfAnyObjectsAreActive;

        private UIInteractablePointerUpTapSound btnSound;

        private void Awake()
        {
                btn = GetComponent<Button>();
                btnSound = GetComponent<UIInteractablePointerUpTapSound>();
        }

        void Update()
        {
                // A blocker counts only when it is non-null and active both itself and in the
                // hierarchy, so an active child under a hidden parent does not block.
                if (blockPollingIfAnyObjectsAreActive.Length > 0) {
                        foreach (GameObject blocker in blockPollingIfAnyObjectsAreActive) {
                                if (blocker != null && blocker.activeSelf && blocker.activeInHierarchy) {
                                        return;
                                }
                        }
                }

                if (Input.GetKeyUp(keyCodeToListenTo)) {
                        btn.onClick.Invoke();
                        // Needs UIInteractablePointerUpTapSound on the same object, because
                        // btnSound comes from GetComponent in Awake; null is passed because there
                        // is no real pointer event.
                        btnSound.OnPointerUp(null);
                }
        }
}
