/*
 * When Escape is released, the exit confirmation panel is shown unless any listed blocker object
 * is active. QuitApp closes the application.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour {

    public GameObject confirmExitAppPanel;

    [SerializeField]
    private GameObject [] blockPollingIfAnyObjectsAreActive;

	public void QuitApp () {
        Debug.Log("Quit App");
		Application.Quit();
	}

    private void Update() {

	    if (Input.GetKeyUp(KeyCode.Escape)) {

            // activeSelf reads only the object's own flag, so a blocker under an inactive parent
            // still blocks.
            for (int i = 0; i < blockPollingIfAnyObjectsAreActive.Length; ++i) {
                if (blockPollingIfAnyObjectsAreActive[i].activeSelf) {
                    return;
                }
            }

            //display alert about leaving the app
            confirmExitAppPanel.SetActive(true);

        }	

	}
}
