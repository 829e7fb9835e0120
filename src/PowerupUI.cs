/*
 * Binds a powerup to a HUD slot, showing its icon and a fill bar that the powerup updates through
 * its back-reference. Compiler warning 0618 about obsolete members is silenced for this file.
 */
#pragma warning disable 0618

using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PowerupUI : MonoBehaviour
{
    public Image powerUpIcon;
    public Image progressBar;


    public void SetPowerupProgress(float value)
    {
        // Image fill runs from 0 (empty) to 1 (full).
        progressBar.fillAmount = value;
    }

    public void StartUI(Powerup aPowerup)
    {
        aPowerup.powerupUI = this;

        powerUpIcon.sprite = aPowerup.hudIcon;
        progressBar.fillAmount = 1f;
    }
}
