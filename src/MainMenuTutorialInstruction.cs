/*
 * Runs one step of a chained main-menu tutorial. Activate records progress, either at once or
 * after the press when recordPostPress is set. It shows the view blocker, and after a delay the
 * message, arrow and a copy of the required button placed over the original. OnButtonPressed
 * checks that this step is still current, removes those overlays, logs the step end and activates
 * the next step. The two flags stop a late timer callback or a stray press from acting on a step
 * that is no longer active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTutorialInstruction : MonoBehaviour
{
    public Button buttonThatMustBePressed;
    public int instructionIndex;
    [SerializeField] private float delay;
    [SerializeField] private string instruction;
    [SerializeField] private PopUpMessager messager;
    [SerializeField] private MainMenuTutorialInstruction nextInstruction;
    [SerializeField] private GameObject panelBlockView;
    [SerializeField] private GameObject arrowToUse;
    private GameObject clonedButton;
    [SerializeField] private GameObject panelBlockInput;
    [SerializeField] private string instructionName = "mapInstruction";
    [SerializeField] private bool showMessager = true;
    [SerializeField] private bool recordPostPress;
    private bool isWaitingForPush;

    private bool isActiveInstruction;

    public void Activate()
    {
        isActiveInstruction = true;
        if (!recordPostPress)
        {
            SaveManager.Data.lastTutorialInstruction = instructionIndex; //Marked as viewed
            SaveManager.Instance.SaveLocally();
        }

        isWaitingForPush = true;
        // The view blocker appears at once; the message, arrow and cloned button appear after the
        // delay, unless the button was pressed in the meantime.
        if (buttonThatMustBePressed)
        {
            panelBlockView.SetActive(true);
        }

        // The callback checks isActiveInstruction, so if the step ended before the delay ran out,
        // none of the overlays appear.
        Timer.CreateAndStartTimer(delay, () =>
        {
            if (showMessager && isActiveInstruction)
            {
                messager.ShowMessage(Loc.Get(instruction));
            }

            if (arrowToUse && isActiveInstruction)
            {
                arrowToUse.SetActive(true);
            }

            if (buttonThatMustBePressed && isActiveInstruction)
            {
                // The copy sits inside the blocker and is moved to the original's world position,
                // so it shows above the blocker in the same place.
                clonedButton = Instantiate(buttonThatMustBePressed.gameObject, panelBlockView.transform);
                clonedButton.name = buttonThatMustBePressed.gameObject.name + "_Tutorial";
                clonedButton.transform.position = buttonThatMustBePressed.transform.position;
                clonedButton.transform.SetParent(panelBlockView.transform);
            }

            // Analytics step ids are offset by 100: instruction index 3 is logged as 103.
            Anl.LogTutorialStepStart(instructionName, 100 + instructionIndex);
        }, false);
    }

    public void OnButtonPressed()
    {
        if (!isWaitingForPush)
        {
            return;
        }

        // A press is ignored once saved progress is past this step; for example, saved 4 ignores a
        // press on step 3.
        if (SaveManager.Data.lastTutorialInstruction > instructionIndex)
        {
            return;
        }

        if (recordPostPress)
        {
            SaveManager.Data.lastTutorialInstruction = instructionIndex;
            SaveManager.Instance.SaveLocally();
        }

        // Overlays are removed and the next step is started only while the main-menu tutorial is
        // not marked done.
        if (!SaveManager.Data.isMainMenuTutorialDone)
        {
            if (buttonThatMustBePressed)
            {
                Destroy(clonedButton);
            }

            panelBlockInput.SetActive(false);
            panelBlockView.SetActive(false);
            if (arrowToUse)
            {
                arrowToUse.SetActive(false);
            }

            if (showMessager)
            {
                messager.Hide();
            }

            Anl.LogTutorialStepEnd(instructionName, 100 + instructionIndex);
            if (nextInstruction)
            {
                nextInstruction.Activate();
            }

            isWaitingForPush = false;
            isActiveInstruction = false;
        }
    }
}
