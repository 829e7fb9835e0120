/*
 * Resumes the main-menu tutorial from the saved step. At step 0 it blocks map input, hooks the
 * last unlocked level's button release to the pin instruction and starts that instruction. At step
 * 1 it unblocks everything and marks the tutorial done by moving the saved step to 5. Any other
 * value only unblocks the map. The save is written in every case.
 */
using UnityEngine;

public class MainMenuTutorialManager : MonoBehaviour
{
    [SerializeField] private MainMenuTutorialInstruction playInstruction;
    [SerializeField] private MainMenuTutorialInstruction pinInstruction;
    [SerializeField] private MainMenuTutorialInstruction chestInstruction;
    [SerializeField] private MainMenuTutorialInstruction stickerInstruction;
    [SerializeField] private MainMenuTutorialInstruction shopInstruction;
    [SerializeField] private GameObject panelBlockInput;
    [SerializeField] private MainMenuView view;

    public void BeginMainMenuTutorial()
    {
        view.UnblockMap();
        int lastTutorialInstruction = SaveManager.Data.lastTutorialInstruction;

        if (lastTutorialInstruction == 0) //We skip the first level tutorial now. Must start at last completed level.	
        {
            BlockMapInput();
            view.BlockMapForTutorial(true);
            // A new listener is added on every call that finds step 0, so repeated calls add more
            // than one.
            view.lastUnlockedLevel.buttonLevelPanel.onButtonRelease.AddListener(() =>
            {
                pinInstruction.OnButtonPressed();
            });

            view.lastUnlockedLevel.arrow.SetActive(true);
            pinInstruction.Activate();
        }

        if (lastTutorialInstruction == 1)
        {
            view.UnblockMap();
            panelBlockInput.SetActive(false);
            SaveManager.Data.lastTutorialInstruction = 5; 
            SaveManager.Data.isMainMenuTutorialDone = true;
        }

        SaveManager.Instance.SaveLocally();
    }

    /// <summary>
    /// Turns on the full-screen input blocker and calls the view's map block with false.
    /// </summary>
    private void BlockMapInput()
    {
        //Pan Protection Fix
        view.BlockMapForTutorial(false);
        //Pan Protection Fix

        panelBlockInput.SetActive(true);
    }
}
