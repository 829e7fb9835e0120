/*
 * Holds the UI references for one gift row: sender picture, name and sticker slot.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class FacebookGiftFrame : MonoBehaviour
{
    public Image imageFriend;
    public TextMeshProUGUI labelPlayerName;
    public RectTransform parentForSticker;
}
