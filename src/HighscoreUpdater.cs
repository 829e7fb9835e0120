/*
 * Writes the player's stored highscore into the label each time the object is enabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreUpdater : MonoBehaviour
{
    public TextMeshProUGUI text;
    private void OnEnable()
    {
        text.text = PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.GetHighscore().ToString();
    }
}
