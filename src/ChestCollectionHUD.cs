/*
 * Runs a HUD chest strip: it slides in from xPositionOnHide to xPositionOnShow, pops the newest
 * chest in by scaling it from zero, then slides out again after a delay. ShowChests starts the
 * chain. IntroTransitionCompleted runs when the slide-in ends and starts both the pop and the
 * delayed slide-out. Slots are filled from the saved available chests, and that list is read again
 * when the newest chest's background is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCollectionHUD : MonoBehaviour
{
        public RectTransform chestsHolder;

        public GameObject[] chests;

        public GameObject[] backgrounds;

        public float xPositionOnShow;

        public float xPositionOnHide;

        public Sprite normalChest;

        public Sprite specialChest;

        public LeanTweenType transitionEase;

        public LeanTweenType chestScaleEase;

        public float showChestDuration = 2f;

        public float transitionDuration = 0.3f;

        [Header("Chest animation")]
        public float chestScaleDuration = 0.3f;

        public float chestScaleDelay = 0.1f;


        private Vector2 newRectPosition;

        private Vector3 targetScale;
        private RectTransform chestToScale;

        private void Awake()
        {
                // The first chest's scale in the scene is the full size every pop grows to.
                targetScale = chests[0].transform.localScale;

                chestsHolder.anchoredPosition = new Vector2(xPositionOnHide, chestsHolder.anchoredPosition.y);

                HideAllChests();
        }

        public void ShowChests()
        {
                HideAllChests();
                PopulateChestList();

                LeanTween.value(gameObject, ValueTo, xPositionOnHide, xPositionOnShow, transitionDuration)
                        .setEase(transitionEase)
                        .setOnComplete(IntroTransitionCompleted);
        }

        private void PopulateChestList()
        { 
                // Only 4 chest slots exist; with more, nothing is filled in or popped but the slide
                // still plays.
                if (SaveManager.Data.chestData.availableChests.Count > 4) {
                        Debug.Log("User has more than 4 chests. Not cool.");
                        return;
                }

                for (int i = 0; i < SaveManager.Data.chestData.availableChests.Count; i++) { 

                        chests[i].SetActive(true);
                        backgrounds[i].SetActive(false);

                        if (SaveManager.Data.chestData.availableChests[i].GetChestType() == ChestType.Special) {
                                chests[i].GetComponent<Image>().sprite = specialChest;
                        }
                        else {
                                chests[i].GetComponent<Image>().sprite = normalChest;
                        }                        
                }

                // The newest chest, the last in the saved list, starts at zero scale with its
                // background showing, and chestToScale remembers it for PopNewChest.
                chests[SaveManager.Data.chestData.availableChests.Count - 1].transform.localScale = Vector3.zero;
                backgrounds[SaveManager.Data.chestData.availableChests.Count - 1].SetActive(true);

                chestToScale = chests[SaveManager.Data.chestData.availableChests.Count - 1].GetComponent<RectTransform>();

        }

        private void PopNewChest()
        {
                // The pop and the slide-out run at the same time: with the defaults, the pop ends
                // after a 0.1 s delay plus 0.3 s, well before the slide-out starts 2 s after the
                // slide-in.
                LeanTween.value(gameObject, ScaleChest, Vector3.zero, targetScale, chestScaleDuration)
                        .setEase(chestScaleEase)
                        .setDelay(chestScaleDelay)
                        .setOnComplete(HideLatestBackground);
        }

        private void ScaleChest(Vector3 value)
        {
                chestToScale.localScale = value;
        }

        private void HideLatestBackground()
        {
                // The count is read again when the pop finishes, so it uses whatever the saved
                // list holds at that moment.
                backgrounds[SaveManager.Data.chestData.availableChests.Count - 1].SetActive(false);
        }

        void IntroTransitionCompleted()
        {
                // Matches PopulateChestList's limit: with more than 4 chests nothing was prepared
                // to pop, so only the slide-out runs.
                if (SaveManager.Data.chestData.availableChests.Count <= 4)
                        PopNewChest();
                HideChest();
        }

        private void HideChest()
        {
                LeanTween.value(gameObject, ValueTo, xPositionOnShow, xPositionOnHide, transitionDuration)
                        .setEase(transitionEase)
                        .setDelay(showChestDuration);
        }

        private void ValueTo(float val)
        {
                // Only x is ever written into this cached vector, so the holder's anchored y is
                // set to 0 at every step of the slide.
                newRectPosition.x = val;
                chestsHolder.anchoredPosition = newRectPosition;
        }

        private void HideAllChests()
        {
                // The backgrounds array must be at least as long as chests. Every slot is reset to
                // hidden chest with background showing.
                for (int i = 0; i < chests.Length; i++) { 
                        chests[i].SetActive(false);
                        backgrounds[i].SetActive(true);
                }
        }
}
