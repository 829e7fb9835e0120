/*
 * When enabled and the popup has not been shown yet, counts every level across all episodes and
 * opens the coming-soon popup once the player's last unlocked level reaches the final index. The
 * popup can send the player to the first infinite level.
 */
using UnityEngine;

public class PanelComingSoon : MonoBehaviour
{
    [SerializeField]
    private GameObject comingSoonPopUp;
    [SerializeField]
    private Animator anima;
    [SerializeField]
    private MainMenuController controller;

    private void OnEnable()
    {
        if (!SaveManager.Data.wasShownComingSoonPopup)
        {
            int levelCount = 0;
            foreach (EpisodeInfo ep in SingletonMonoPrefab<LevelManager>.Instance.episodes)
            {
                foreach (MissionHandler level in ep.levels)
                {
                    levelCount++;
                }
            }
            // E.g. three episodes of ten levels give 30, so the popup opens when lastUnlockedLevel
            // is 29 or more.
            if (SaveManager.Data.lastUnlockedLevel >= levelCount - 1)
            {
                ActivatePopUp();
            }
        }
    }

    public void ActivatePopUp()
    {
        // Sets the flag on the save data without writing it to storage here.
        SaveManager.Data.wasShownComingSoonPopup = true;
        comingSoonPopUp.SetActive(true);
        anima.Play(0);
    }

    public void SendToInfiniteLevel()
    {
        controller.GoToFirstInfiniteLevel();
        comingSoonPopUp.SetActive(false);
    }
}
