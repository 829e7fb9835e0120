/*
 * Shows a sliding popup with a message and a portrait picked for the current character, and can
 * place a video tutorial under the popup. The timed overload reuses the plain one and schedules
 * Hide. Hide slides the menu out and removes the last video tutorial created by ShowVideo.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopUpMessager : MonoBehaviour
{
    [SerializeField]
    private SlidingMenu menu;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private VideoTutorial videoTutorialPrefab;
    [SerializeField]
    private GameObject[] kwamiImages;

    private VideoTutorial vidTutInstance;


    public void Hide()
    {
        menu.Show(false);
        if (vidTutInstance)
        {
            vidTutInstance.RemoveVideoTutorial();
        }
    }

    public void ShowMessage(string aMessage)
    {

        var characterName = SingletonMono<Controller>.Instance.currentCharacter.ToString();
        // Every image is turned off first, then every image whose name contains the character's
        // name is turned back on, so more than one can end up shown.
        for (int i = 0; i < kwamiImages.Length; i++)
        {
            kwamiImages[i].SetActive(false);
            if (kwamiImages[i].name.Contains(characterName))
            {
                kwamiImages[i].SetActive(true);
            }
        }

        menu.Show(true);
        text.text = aMessage;
    }

    public void ShowMessage(string aMessage, float aTime, bool aUseRealTime)
    {
        ShowMessage(aMessage);

        // Hide runs after aTime, measured in real or scaled time according to aUseRealTime.
        Timer.CreateAndStartTimer(aTime, () => Hide(), aUseRealTime);
    }

    public void ShowVideo(string videoToShow)
    {

        vidTutInstance = Instantiate(videoTutorialPrefab);
        vidTutInstance.gameObject.transform.SetParent(transform, false);
        // As the first sibling it is drawn before the popup's other UI children, which places it
        // behind them.
        vidTutInstance.gameObject.transform.SetAsFirstSibling();
        vidTutInstance.PlayVideo(videoToShow);
    }
}
