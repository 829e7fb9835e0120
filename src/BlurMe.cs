/*
 * Each time the object is enabled, sets its RawImage texture to the blurred background from the
 * blur controller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BlurMe : MonoBehaviour
{ 
        [SerializeField]
        private BlurController blurController;

        [SerializeField]
        private RawImage imageToBlur;
        void OnEnable()
        {
                imageToBlur.texture = blurController.GetBlurredBackground();
        }
}
