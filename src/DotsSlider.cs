using UnityEngine;
using UnityEngine.UI;

public class DotsSlider : MonoBehaviour
{
        public Color on;

        public Color off;

        public Image[] dots;

        /// <summary>
        /// The first aNumber dots get the on colour and the rest get off: with 5 dots and aNumber
        /// 2, dots 0 and 1 are on and dots 2 to 4 are off.
        /// </summary>
        public void Set(int aNumber)
        {
                for (int i = 0; i < aNumber; i++)
                {
                        dots[i].color = on;
                }

                for (int i = aNumber; i < dots.Length; i++)
                {
                        dots[i].color = off;
                }
        }
}
