/*
 * Drives the HUD's full-screen flash by tweening the alpha of one Image, and hands out unused
 * power-up widgets from a fixed pool. The image and its color are fetched lazily on first use, and
 * every flash keeps that color's RGB while changing only alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPanel : MonoBehaviour
{
    private Image m_flashImage;
    private Image flashImage
    {
        get
        {
            if (m_flashImage == null)
            {
                // The first access caches both the component and its color, which later flashes
                // reuse.
                m_flashImage = FlashObject.GetComponent<Image>();
                flashColor = m_flashImage.color;
            }
            return m_flashImage;
        }
    }
    private Color flashColor;
    [SerializeField]
    private float flashDuration;
    [SerializeField]
    private LeanTweenType flashEase;
    [SerializeField]
    private LeanTweenType flashFromWhiteEase;
    [SerializeField]
    private GameObject FlashObject;
    [SerializeField]
    private PowerupUI[] powerupUIs;
    public Button pauseButton;


    public void FlashScreen()
    {
        FlashObject.SetActive(true);
        flashColor.a = 0;
        flashImage.color = flashColor;
        // Ping-pong looping sends alpha back toward 0 after it rises toward 1.
        LeanTween.value(gameObject, FlashTween, 0, 1, flashDuration).setEase(flashEase).setLoopPingPong().setLoopCount(2);
    }

    public void FlashScreenFromWhite()
    {
        FlashObject.SetActive(true);
        flashColor.a = 1;
        flashImage.color = flashColor;
        // One-way fade from opaque to clear, with no loop.
        LeanTween.value(gameObject, FlashTween, 1, 0, flashDuration).setEase(flashFromWhiteEase);
    }

    public PowerupUI GetFreePowerupUI()
    {
        foreach (PowerupUI item in powerupUIs)
        {
            if (!item.gameObject.activeSelf)
            {
                return item;
            }
        }

        // Null when every widget is active or the array is empty.
        return null;
    }

    private void FlashTween(float val)
    {
        // LeanTween calls this with the current tween value on each update.
        flashColor.a = val;
        flashImage.color = flashColor;
    }
}
