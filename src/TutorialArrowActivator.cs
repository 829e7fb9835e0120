/*
 * On the first enable recorded in save data, shows the view blocker, activates the tutorial
 * instruction and sets hasForceShowedPlay, so later enables do nothing.
 */
using UnityEngine;

public class TutorialArrowActivator : MonoBehaviour {

	public MainMenuTutorialInstruction tutInstruction;

    public GameObject customViewBlocker;

    private bool hasForceShownPlayButton;

    private void OnEnable() {

        if (!SaveManager.Data.hasForceShowedPlay) {
            customViewBlocker.SetActive(true);
            tutInstruction.Activate();
            SaveManager.Data.hasForceShowedPlay = true;
        }

    }

}
