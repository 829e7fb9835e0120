/*
 * Groups the UI references for one sticker slot, including its stickerID and duplicateHolder
 * transform.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class StickerHolder : MonoBehaviour
{
	public Button buttonSendSticker;
	public TextMeshProUGUI labelCount;
	public GameObject mask;
    public string stickerID;
    public Transform duplicateHolder;
}
