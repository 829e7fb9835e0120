using UnityEngine;
using UnityEngine.UI;

public class DotsPageNumberer : MonoBehaviour
{
        [SerializeField]
        private Image[] allDots;

        [SerializeField]
        private Sprite activeDot;

        /// <summary>
        /// Only the dot at dotNr gets the active sprite; other dots are not reset, and an
        /// out-of-range index changes nothing.
        /// </summary>
        public void SetActiveDot(int dotNr)
        {
                for (int i = 0; i < allDots.Length; i++) {
                        if (i == dotNr) {
                                allDots[i].sprite = activeDot;
                        }
                }
        }
}
