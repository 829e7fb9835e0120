/*
 * Turns a horizontal drag into a next or previous character step for the main menu and the upgrade
 * panel, whichever are assigned. A press records its x position; once the pointer has travelled
 * more than percentageOfScreenForSwipe of the screen width, it fires once and stops tracking until
 * the next press.
 */
using UnityEngine;

public class MiniSwipe : MonoBehaviour
{
    private bool isSwiping = false;
    private float delta;
    private float initX;
    private float currX;
    public MainMenuController controller;
    public UpgradePanelCharSelectionController upgradePanelSelector;
    private float minDelta;
    public float percentageOfScreenForSwipe = .2f;

    private void OnEnable()
    {
        // Computed on enable, e.g. a 1080 px wide screen and 0.2 give 216 px.
        minDelta = Screen.width * percentageOfScreenForSwipe;
        isSwiping = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isSwiping = true;
            initX = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isSwiping = false;
        }
        if (isSwiping)
        {
            currX = Input.mousePosition.x;
            // Positive when the pointer moved left, which maps to +1; a rightward drag maps to -1.
            delta = initX - currX;
            if (Mathf.Abs(delta) > minDelta)
            {
                // Cleared before notifying so one drag fires at most once.
                isSwiping = false;
                if (delta > 0)
                {
                    if (controller != null)
                    {
                        controller.OnNextCharacterSwipe(1);
                    }
                    if (upgradePanelSelector != null)
                    {
                        upgradePanelSelector.OnNextCharacterSwipe(1);
                    }
                }
                else
                {
                    if (controller != null)
                    {
                        controller.OnNextCharacterSwipe(-1);
                    };
                    if (upgradePanelSelector != null)
                    {
                        upgradePanelSelector.OnNextCharacterSwipe(-1);
                    };
                }

            }
        }
    }
}
