/*
 * Holds UI references for a picture page: labels, page dots, an image panel with its prefab,
 * sticker slots, navigation buttons and a video surface. The video's MediaPlayerCtrl is loaded
 * when the surface is shown and unloaded before it is hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Video;

public class PicturesHolder : MonoBehaviour
{
	public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelMultiplier;
    public TextMeshProUGUI labelAvailable;

    public DotsPageNumberer dotNumberer;

    public Transform panelForPictures;
    public GameObject prefabImage;

    public RawImage video;
    public Button videoPlayButton;

    public StickerHolder[] stickerHolders;

    public GameObject nextButton;
    public GameObject prevButton;

    public void PlayVideo(string streamingAssetsPath) {
        video.gameObject.SetActive(true);
        video.GetComponent<MediaPlayerCtrl>().Load (streamingAssetsPath);
    }

    public void HideVideo() {
        video.GetComponent<MediaPlayerCtrl> ().UnLoad ();
        video.gameObject.SetActive (false);
    }
}
