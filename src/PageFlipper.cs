/*
 * Pages through a sticker book, keeping one page object active at a time. With useFlippingEffect
 * off, the buttons just swap the active page. With it on, the screen is captured into textures
 * shown on two RawImages, which LeanTween rotates about Y to mimic a page turn, driven by the
 * buttons or by dragging. canFlipAgain lets only one flip run at a time: it is cleared when a flip
 * or press starts, and set again by DisableRawImage when a rotation tween ends, or by OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageFlipper : MonoBehaviour
{
    [SerializeField]
    private GameObject stickerMessage;
    [SerializeField]
    private Camera uiCam;
    [SerializeField]
    private RawImage rawImageNext;
    [SerializeField]
    private RawImage rawImagePrev;
    public int pageIndex;
    public List<GameObject> pages = new List<GameObject>();
    public AudioSource pageflip;
    private float initialScreenFov;
    [SerializeField]
    private float newScreenFov = 20f;
    [SerializeField]
    private float flipnessThreshold = 0.3f;
    [SerializeField]
    private float timeToFlip = .5f;
    [SerializeField]
    private LeanTweenType flipEase = LeanTweenType.easeOutCubic;
    private Vector3 initialMousePos;
    private Vector3 newMousePos;
    private Texture2D[] textures;
    private int currI;
    private int prevI;
    private int nextI;
    private float flipnessPercentage;
    private GameObject imageToRotate;
    private float initialY;
    private float mouseDistMoved;
    private bool canFlipAgain = true;
    private Vector3 initialNextAngles;
    private Vector3 initialPrevAngles;
    private bool texturesCreated;
    private bool isPressed;
    public bool useFlippingEffect;

    private void OnEnable()
    {
        pageIndex = 0;
        // Shown only while fewer than 3 stickers have been given and the sticker list has not
        // reached its end.
        stickerMessage.SetActive(SaveManager.Data.lastGivenSticker < 3 && !SaveManager.Data.stickerListReachedEnd);

        if (useFlippingEffect)
        {
            // Two full-screen capture buffers are used, taken in turn by page index: the current
            // page's and the neighbouring page's.
            textures = new Texture2D[2];
            for (int i = 0; i < textures.Length; i++)
            {
                // Sized to the screen at enable time; OnDisable destroys them, so each enable
                // makes a fresh pair.
                textures[i] = new Texture2D(Screen.width, Screen.height);
            }

            // Kept so DisableRawImage can restore both images after every tween.
            initialNextAngles = rawImageNext.transform.localEulerAngles;
            initialPrevAngles = rawImagePrev.transform.localEulerAngles;
            imageToRotate = rawImageNext.gameObject;
            rawImageNext.gameObject.SetActive(false);
            rawImagePrev.gameObject.SetActive(false);
        }

        for (int i = 0; i < pages.Count; i++)
        {
            // Every enable starts again on the first page.
            pages[i].SetActive(i == 0);
        }
    }

    private void OnDisable()
    {
        if (useFlippingEffect)
        {
            canFlipAgain = true;
            for (int i = 0; i < textures.Length; i++)
            {
                Destroy(textures[i]);
            }

            LeanTween.cancel(gameObject);
        }
    }

    public void SimulateFlipNext()
    {
        if (!canFlipAgain)
            return;
        if (pageIndex == pages.Count - 1)
            return;

        if (useFlippingEffect)
        {
            canFlipAgain = false;
            // Capture waits for the end of the frame, so the rotation below starts first and
            // pageIndex advances only when the capture lands.
            StartCoroutine(Capture(pageIndex, 1, true));
            imageToRotate = rawImageNext.gameObject;
            // With initialY 0.5, Flip turns the next image to max(0.5, 89.5) = 89.5 degrees,
            // edge-on, uncovering the page behind it.
            initialY = 0.5f;

            Flip();

            // This still uses the old pageIndex; Capture swaps in the next page when it runs.
            for (int i = 0; i < pages.Count; i++)
                pages[i].SetActive(i == Mathf.Clamp(pageIndex, 0, pages.Count - 1));
        }
        else
        {

            if (pageIndex < pages.Count - 1)
            {
                pages[pageIndex + 1].SetActive(true);
                pages[pageIndex].SetActive(false);
            }
            pageIndex++;
            Anl.LogEventForFlipInStickerMenu();
            PlayFlipSound();
        }
    }

    private void PlayFlipSound()
    {
        if (SaveManager.Data.isSoundOn)
        {
            pageflip.Play();
        }
    }

    public void SimulateFlipPrev()
    {
        if (!canFlipAgain)
            return;
        if (pageIndex == 0)
            return;

        if (useFlippingEffect)
        {
            canFlipAgain = false;
            // pageIndex drops by one when this capture lands at the end of the frame.
            StartCoroutine(Capture(pageIndex, -1, true));
            imageToRotate = rawImagePrev.gameObject;
            // With initialY 90, Flip turns the previous image to max(0.5, 0) = 0.5 degrees,
            // face-on, covering the screen with the previous capture.
            initialY = 90;

            Flip();

            // Capture switches pages only when not on the last page, so this coroutine shows the
            // right page once the turn is done.
            StartCoroutine(FlipPrevious());
        }
        else
        {

            if (pageIndex < pages.Count)
            {
                pages[pageIndex - 1].SetActive(true);
                pages[pageIndex].SetActive(false);
            }
            pageIndex--;
            Anl.LogEventForFlipInStickerMenu();

            PlayFlipSound();
        }
    }

    private IEnumerator FlipPrevious()
    {
        // In effect mode it waits out the rotation before changing the visible page.
        if (useFlippingEffect)
            yield return new WaitForSeconds(timeToFlip);
        else
            yield return null;

        for (int i = 0; i < pages.Count; i++)
            pages[i].SetActive(i == Mathf.Clamp(pageIndex, 0, pages.Count - 1));
    }

    private void Update()
    {
        if (!useFlippingEffect)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Presses in the bottom tenth are ignored, e.g. below 192 px on a 1920 px tall screen.
            if (Input.mousePosition.y > Screen.height * 0.1f)
            {
                if (!canFlipAgain)
                    return;
                canFlipAgain = false;
                isPressed = true;
                // Captures the current page into its slot; when it isn't the last page, Capture
                // also activates the next page underneath.
                StartCoroutine(Capture(pageIndex));
                initialMousePos = Input.mousePosition;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Wherever the finger is lifted, a press that began a flip ends it.
            if (isPressed)
            {
                isPressed = false;
                // Strictly greater: at the default 0.3, a drag of exactly 30% of the width springs
                // back.
                if (Mathf.Abs(flipnessPercentage) > flipnessThreshold)
                {
                    // A negative distance is a leftward drag toward the next page; a long drag
                    // toward a page that doesn't exist unflips instead.
                    if (mouseDistMoved < 0 && pageIndex < pages.Count - 1)
                    {
                        pageIndex++;
                        Flip();
                    }
                    else if (mouseDistMoved > 0 && pageIndex > 0)
                    {
                        pageIndex--;
                        Flip();
                    }
                    else
                    {
                        Unflip();
                    }
                }
                else
                {
                    Unflip();
                }
                // Whatever the outcome, only the page at pageIndex stays active.
                for (int i = 0; i < pages.Count; i++)
                {
                    pages[i].SetActive(i == Mathf.Clamp(pageIndex, 0, pages.Count - 1));
                }

                flipnessPercentage = 0;
            }
        }
        if (Input.GetMouseButton(0))
        {
            if (Input.mousePosition.y > Screen.height * 0.1f)
            {
                newMousePos = Input.mousePosition;
                mouseDistMoved = (newMousePos.x - initialMousePos.x);
                // Signed fraction of screen width, e.g. 324 px left on a 1080 px screen gives
                // -0.3.
                flipnessPercentage = (mouseDistMoved) / Screen.width;

                if (mouseDistMoved < 0 && pageIndex < pages.Count - 1)
                {
                    imageToRotate = rawImageNext.gameObject;
                    // -0.3 gives 54 degrees; a full-width drag would give 180.
                    imageToRotate.transform.localEulerAngles = new Vector3(0, (flipnessPercentage) * -90 * 2, 0);
                    initialY = .5f;
                }
                else if (mouseDistMoved > 0 && pageIndex > 0)
                {
                    imageToRotate = rawImagePrev.gameObject;
                    // Starts at 90 degrees, edge-on, and opens toward 0 as the drag grows, e.g.
                    // 0.3 gives 63.
                    imageToRotate.transform.localEulerAngles = new Vector3(0, ((1 - flipnessPercentage)) * 90, 0);
                    initialY = 90;
                }
            }
        }
    }

    IEnumerator Capture(int indexToCapture, int direction = 1, bool delayIndexChange = false)
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        // Two slots chosen by index parity, e.g. page 3 uses slot 1 and page 2 uses slot 0.
        Texture2D capture = textures[indexToCapture % textures.Length];
        // ReadPixels copies from the rendered screen, which is why the capture waits for the end
        // of the frame.
        capture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        capture.Apply();

        if (delayIndexChange)
        {
            pageIndex += direction;
        }

        rawImageNext.texture = capture;
        // The previous image shows the other slot, holding whatever was last captured there; page
        // 0 maps to slot 0 as well.
        rawImagePrev.texture = textures[Mathf.Max(0, indexToCapture - 1) % textures.Length];

        if (indexToCapture < pages.Count - 1)
        {
            pages[indexToCapture + direction].SetActive(true);
            pages[indexToCapture].SetActive(false);
        }
        rawImageNext.gameObject.SetActive(true);
        rawImagePrev.gameObject.SetActive(true);
    }

    public void Flip()
    {
        Anl.LogEventForFlipInStickerMenu();
        // Turns to the opposite end of the range from initialY, never below 0.5 degrees.
        float finalY = Mathf.Max(.5f, 90 - initialY);
        LeanTween.rotateLocal(imageToRotate, new Vector3(0, finalY, 0), timeToFlip).setEase(flipEase).setOnComplete(DisableRawImage);
        PlayFlipSound();
    }
    public void Unflip()
    {
        float finalY = initialY;
        // Springs back to the angle where the drag or button flip started.
        LeanTween.rotateLocal(imageToRotate, new Vector3(0, finalY, 0), timeToFlip).setEase(flipEase).setOnComplete(DisableRawImage);
    }

    public void DisableRawImage()
    {
        rawImageNext.gameObject.SetActive(false);
        rawImagePrev.gameObject.SetActive(false);
        rawImageNext.transform.localEulerAngles = initialNextAngles;
        rawImagePrev.transform.localEulerAngles = initialPrevAngles;
        // Apart from OnDisable, this is the only place that re-enables flipping in effect mode.
        canFlipAgain = true;
    }
}
