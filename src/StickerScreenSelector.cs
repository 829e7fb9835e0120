/*
 * Chooses the sticker screen on enable: the new-stickers view if any new stickers exist, otherwise
 * the sticker book. Neither object is turned off here.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerScreenSelector : MonoBehaviour
{
    public GameObject newStickers;
    public GameObject stickerBook;

    private void OnEnable()
    {
        if (SaveManager.Data.stickerData.GetNewStickers().Count > 0)
        {
            newStickers.SetActive(true);
        }
        else
        {
            stickerBook.SetActive(true);   
        }
    }
}
