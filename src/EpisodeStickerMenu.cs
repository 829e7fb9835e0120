/*
 * Builds and refreshes the sticker album. There is one page per episode, and each page holds one
 * picture per sticker entry with stickerCount + 2 slots, each named by an ID built from
 * EPISODE_STICKER_FORMAT. Start waits until AssetManager has its assets; InitStickers then creates
 * the pages, draws them from the counts in SaveManager.Data.stickerData and listens for later
 * changes until OnDestroy unsubscribes. Stickers arrive as Facebook app requests that are consumed
 * and counted in, and spare copies leave as gifts to friends. A second panel lists newly received
 * stickers with their sender and is rebuilt on every refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EpisodeStickerMenu : MonoBehaviour
{
    /// <summary>
    /// The episode index is the episode's sibling index in the hierarchy. Example: an episode at
    /// sibling index 2, picture 0, slot 1 gives EP_2_PIC_0_1.
    /// </summary>
    public const string EPISODE_STICKER_FORMAT = "EP_{0}_PIC_{1}_{2}";

    /// <summary>
    /// These sender strings are stored with each sticker; UpdateNewlyAvailableStickersUI reads the
    /// FB and Chest prefixes and the IAP marker back out of them.
    /// </summary>
    public const string FROM_CHEST_FORMAT = "Chest {0}";
    public const string FROM_FB_FORMAT = "FB {0}";
    public const string FROM_IAP_FORMAT = "IAP";

    [SerializeField]
    Button buttonExit;
    [SerializeField]
    Button buttonStickers;
    [SerializeField]
    ChestRewardMenu chestRewardMenu;

    [SerializeField]
    Sprite fromAnonymousFBUser;
    [SerializeField]
    Sprite fromIAP;
    [SerializeField]
    TextMeshProUGUI labelAvailableStickers;

    [SerializeField]
    MenuActivator panelNewStickers;
    [SerializeField]
    RectTransform panelPicturesParent;

    [SerializeField]
    RectTransform parentForAllStickers;
    [SerializeField]
    RectTransform parentForFBRequests;

    [SerializeField]
    GameObject prefabFriendGiftFrame;
    [SerializeField]
    GameObject prefabPictureHolder;
    
    [SerializeField]
    GameObject[] stickerTemplates;
    [SerializeField]
    Sprite spriteChest;
    [SerializeField]
    PageFlipper pageFlipper;

    /// <summary>
    /// Acknowledges the new stickers: clears and saves the list, hides the counter badge and shows
    /// the album pages.
    /// </summary>
    public void OnClickOkSawNewStickers()
    {
        SaveManager.Data.stickerData.ClearNewStickers();
        SaveManager.Instance.SaveLocally();

        labelAvailableStickers.transform.parent.gameObject.SetActive(false);
        pageFlipper.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fetches pending app requests and consumes each one whose data looks like a sticker ID. A
    /// known ID adds one copy credited to the sender; an unknown one is consumed without adding
    /// anything. A failed fetch does nothing, and when there are no sticker requests nothing is
    /// saved.
    /// </summary>
    public void RequestStickerDataFromFB()
    {
        PersistentSelfGeneratingSingleton<FacebookManager>.Instance.GetPendingAppRequests(false, (List<FacebookAppRequest> fbAppRequests) =>
        {
            int finishedConsumes = 0;
            int stickerRequests = 0;
            foreach (FacebookAppRequest appReq in fbAppRequests)
            {
                // A cheap substring filter; IsKnownStickerID does the exact match after the
                // consume succeeds.
                if (!appReq.request_data.Contains("EP_") || !appReq.request_data.Contains("_PIC_"))
                    continue;
                ++stickerRequests;

                var lastAppReq = appReq;
                PersistentSelfGeneratingSingleton<FacebookManager>.Instance.ConsumeRequest(lastAppReq.app_request_id, () =>
                {
                    if (IsKnownStickerID(lastAppReq.request_data))
                        SaveManager.Data.stickerData.AddSticker(lastAppReq.request_data, 1, string.Format(FROM_FB_FORMAT, lastAppReq.from));
                    ++finishedConsumes;
                    // Saves once for the batch of sticker requests rather than after each consumed
                    // request; a failed consume counts as finished too.
                    if (finishedConsumes >= stickerRequests)
                    {
                        SaveManager.Instance.SaveLocally();
                    }
                }, 
                () =>
                {
                    if (++finishedConsumes >= stickerRequests)
                        SaveManager.Instance.SaveLocally();
                });
            }
        },
        () =>
        {
        });
    }

    /// <summary>
    /// Rebuilds every valid ID the same way PopulateStickerUI does and compares each one, so the
    /// cost grows with the total number of slots. Null or empty input returns false.
    /// </summary>
    bool IsKnownStickerID(string aStickerID)
    {
        if (string.IsNullOrEmpty(aStickerID))
            return false;

        foreach (EpisodeInfo epInfo in SingletonMonoPrefab<LevelManager>.Instance.episodes)
        {
            int idx = 0;
            foreach (var pageData in epInfo.stickers.pictures)
            {
                for (int j = 0; j < (int) pageData.stickerCount + 2; j++)
                {
                    if (string.Format(EPISODE_STICKER_FORMAT, epInfo.transform.GetSiblingIndex(), idx, j) == aStickerID)
                        return true;
                }
                ++idx;
            }
        }
        return false;
    }

    /// <summary>
    /// Clones the template for this slot into the album and names the clone by sticker ID, which
    /// lets the new-stickers panel find it with Transform.Find. The image comes from the picture
    /// holder two levels above the StickerHolder, and stickerTemplates needs at least stickerCount
    /// + 2 entries.
    /// </summary>
    void CreateSticker(StickerHolder stickerHolder, int aStickerIndex)
    {
        var go = Instantiate(stickerTemplates[aStickerIndex], parentForAllStickers);
        go.name = stickerHolder.stickerID;
        go.transform.GetChild(0).GetComponent<Image>().sprite = stickerHolder.transform.parent.parent.GetComponent<Image>().sprite;
    }

    void OnDestroy()
    {
        // Touches SaveManager only when its instance still exists, because during teardown it may
        // already be gone.
        if(SaveManager.InstanceExists)
            SaveManager.Data.stickerData.onStickersModified -= OnStickersModified;
    }

    void OnSendAsGift(string aStickerID)
    {
         // Passes the count minus one, the copies beyond the album's own, to the request. In the
         // callback each returned entry counts as one sticker sent. Example: with 4 copies and 2
         // entries, 2 are removed, leaving 2; if the entries reach the total, every copy is
         // removed. A null list removes nothing.
         PersistentSelfGeneratingSingleton<FacebookManager>.Instance.SendAppRequest(aStickerID, SaveManager.Data.stickerData.GetStickerCount(aStickerID) - 1, (IEnumerable<string> aList) =>
             {
                 int numSubmitted = 0;
                 if (aList == null)
                     return;

                 foreach (var accToken in aList)
                     ++numSubmitted;
                 var totalStickers = SaveManager.Data.stickerData.GetStickerCount(aStickerID);
                 if (numSubmitted >= totalStickers)
                 {
                     SaveManager.Data.stickerData.AddSticker(aStickerID, -totalStickers, string.Empty);
                     return;
                 }
                 SaveManager.Data.stickerData.AddSticker(aStickerID, -numSubmitted, string.Empty);
                 UpdateMainStickersUI();
             }, () =>
             {
                 GameConsole.LogFormat("Failed to send sticker {0}", aStickerID);
             });
    }

    void OnStickersModified(string key, int val, string from)
    {
        // Any change in sticker data redraws both panels but never forces the new-stickers panel
        // open.
        UpdateStickersUI(false);
    }

    void PopulateStickerUI()
    {
        float halfRowHeight = -prefabPictureHolder.GetComponent<RectTransform>().localPosition.y;
        // Panel width is the screen aspect ratio times 560, and the height is half of that.
        // Example: 1920x1080 gives about 995.6 by 497.8.
        float aspectRatio = (float)Screen.width / Screen.height;
        float panelWidth = aspectRatio * 560.0f;
        var picturesSize = new Vector2(panelWidth, panelWidth / 2.0f);

        var episodeSet = SingletonMonoPrefab<LevelManager>.Instance.episodes;
        int numEp = episodeSet.Length;
        for (int i = 0; i < numEp; i++)
        {
            EpisodeInfo epInfo = episodeSet[i];
            var pictureHolderUI = Instantiate(prefabPictureHolder, panelPicturesParent).GetComponent<RectTransform>();
            pageFlipper.pages.Add(pictureHolderUI.gameObject);
            var picturesHolder = pictureHolderUI.GetComponent<PicturesHolder>();
            picturesHolder.dotNumberer.SetActiveDot(i);
            var panelForPics = (picturesHolder.panelForPictures).GetComponent<RectTransform>();
            panelForPics.sizeDelta = picturesSize;

            int idx = 0;
            foreach (var pageData in epInfo.stickers.pictures)
            {
                var picHolder = Instantiate(picturesHolder.prefabImage, picturesHolder.panelForPictures).GetComponent<RectTransform>();
                var image = picHolder.transform.GetChild(0).GetComponentInChildren<Image>(true);
                OperationalManager.Log("trying to retrieve asset from bundle: " + SingletonMonoPersistent<AssetManager>.Instance.stickerAssetBundle, false, null);
                // Builds the picture sprite from the bundle texture named after the picture,
                // reusing the template sprite's rect and pivot.
                Sprite stickerSprite = Sprite.Create(SingletonMonoPersistent<AssetManager>.Instance.RetrieveTexture(SingletonMonoPersistent<AssetManager>.Instance.stickerAssetBundle, pageData.picture.name), image.sprite.rect, image.sprite.pivot);
                image.sprite = stickerSprite;

              
                var stickerMask = picHolder.GetComponentInChildren<StickerMasks>(true);
                stickerMask.gameObject.SetActive(true);
                // Binds each mask to its StickerHolder and sets the ID; the click handler reads
                // stickerID at click time, not when it is bound.
                for (int j = 0; j < (int) pageData.stickerCount+2; j++)
                {
                    string stickerID = string.Format(EPISODE_STICKER_FORMAT, epInfo.transform.GetSiblingIndex(), idx, j);
                    var stickerHolder = stickerMask.masks[j].transform.parent.GetComponent<StickerHolder>();
                    stickerHolder.mask = stickerMask.masks[j];
                    stickerHolder.stickerID = stickerID;
                    stickerHolder.buttonSendSticker.onClick.AddListener(() =>
                        {
                            OnSendAsGift(stickerHolder.stickerID);
                        });
                }

                // Album stickers are appended in creation order, which UpdateMainStickersUI
                // indexes as page * 3 + slot.
                for (int j = 0; j < (int) pageData.stickerCount+2; j++)
                {
                    var stickerHolder = stickerMask.masks[j].transform.parent.GetComponent<StickerHolder>();
                    CreateSticker(stickerHolder, j);
                }
                ++idx;
            }

            // The template is detached before Destroy because Destroy only takes effect at the end
            // of the frame; otherwise child searches later in this frame would still find it.
            picturesHolder.prefabImage.transform.SetParent(null);
            Destroy(picturesHolder.prefabImage);
            picturesHolder.labelMultiplier.text = "x" + (epInfo.infiniteLevel as InfiniteLevel).scoreMultiplier;
            picturesHolder.labelTitle.gameObject.GetComponent<LocalizedLabel>().textID = epInfo.StickerPictureTitleLK;

            // Only the first episode page starts visible.
            if (i > 0)
                pictureHolderUI.gameObject.SetActive(false);
                    
        }
        // The page template is removed the same way, so this method can build the album only once.
        prefabPictureHolder.transform.SetParent(null);
        Destroy(prefabPictureHolder);

        // Refreshes again after 0.1 s with openPanel true, so the new-stickers panel opens if any
        // are pending.
        Timer.CreateAndStartTimer(0.1f, () =>
        {
            UpdateStickersUI(true);
        }, true);
    }

    void OnEnable()
    {
        // Each time the menu is enabled while logged in, pending Facebook gifts are pulled.
        if (PersistentSelfGeneratingSingleton<FacebookManager>.Instance.IsLoggedIn())
            RequestStickerDataFromFB();
    }

    void Start()
    {
        // Waits for assets; InitStickers unsubscribes itself, so the event starts it only once.
        if (!SingletonMonoPersistent<AssetManager>.Instance.areAssetsReady)
        {
            SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady += InitStickers;
            return;
        }
        InitStickers();
    }

    void InitStickers()
    {
        SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady -= InitStickers;
        PopulateStickerUI();
        UpdateStickersUI();
        SaveManager.Data.stickerData.onStickersModified += OnStickersModified;
    }

    /// <summary>
    /// For each page, hides the previous button on the first page and the next button on the last,
    /// then sets the first three slots from the saved counts.
    /// </summary>
    void UpdateMainStickersUI()
    {
        var picHolders = GetComponentsInChildren<PicturesHolder>(true);
        int totalDuplicates = 0;

        for (int i = 0; i < picHolders.Length; i++)
        {
            PicturesHolder holder = picHolders[i];
            if (i == 0)
                holder.prevButton.SetActive(false);
            else if (i == picHolders.Length - 1)
                holder.nextButton.SetActive(false);

            int picNumStickers = 0;

            var stickerHolders = holder.GetComponentsInChildren<StickerHolder>(true);
            for (int j = 0; j < 3; j++)
            {
                StickerHolder sh = stickerHolders[j];
                int stickerCount = SaveManager.Data.stickerData.GetStickerCount(sh.stickerID);
                // A count of 0 shows the mask, and the label shows the copies beyond the first.
                // Example: a count of 3 shows 2, enables the send button and places a copy in the
                // duplicate holder.
                sh.mask.SetActive(stickerCount == 0);
                if (stickerCount > 0)
                {
                    picNumStickers++;
                    sh.labelCount.text = (stickerCount - 1).ToString();
                    if (stickerCount > 1)
                    {
                        totalDuplicates++;
                    }
                }

                if (stickerCount > 1)
                {
                    sh.buttonSendSticker.gameObject.SetActive(true);
                    sh.labelCount.transform.parent.gameObject.SetActive(true);

                    // The childCount check keeps repeated refreshes from stacking copies.
                    if (sh.duplicateHolder.childCount == 0)
                    {
                        var copied = Instantiate(parentForAllStickers.GetChild(i * 3 + j).gameObject, sh.duplicateHolder);
                        copied.transform.localPosition = Vector3.zero;
                        copied.transform.localEulerAngles = Vector3.zero;
                    }
                }
            }

            // Counts the slots holding at least one copy, out of three.
            holder.labelAvailable.text = string.Format("{0}/3", picNumStickers);
        }
    }

    void UpdateNewlyAvailableStickersUI(bool openPanel)
    {
        int count = SaveManager.Data.stickerData.GetNewStickers().Count;
        labelAvailableStickers.text = count.ToString();
        // The badge shows only when there are new stickers.
        labelAvailableStickers.transform.parent.gameObject.SetActive(count > 0);

        if (SaveManager.Data.stickerData.GetNewStickers().Count > 0 && openPanel)
            panelNewStickers.Activate();

        // Clears the previous frames but keeps the template; Destroy is deferred, so the child
        // enumeration is not disturbed.
        foreach (RectTransform trans in parentForFBRequests)
        {
            if(trans.gameObject != prefabFriendGiftFrame)
                Destroy(trans.gameObject);
        }

        float frameSizeY = prefabFriendGiftFrame.GetComponent<RectTransform>().sizeDelta.y;
        foreach (var holder in SaveManager.Data.stickerData.GetNewStickers())
        {
            FacebookGiftFrame fgFrame = Instantiate(prefabFriendGiftFrame, parentForFBRequests).GetComponent<FacebookGiftFrame>();
            fgFrame.gameObject.SetActive(true);
            
            // Sender parsing: an FB prefix looks up the friend's profile, falling back to an
            // anonymous picture and name. Otherwise any sender without IAP, an empty one included,
            // is read as a chest ID, and IAP gets its own icon.
            if (holder.sender.StartsWith("FB"))
            {
                string userFbId = holder.sender.Replace("FB ", string.Empty);
                var fbInfo = PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.activeUserProfile.GetFbProfileFor(userFbId);
                if (fbInfo == null)
                {
                    fgFrame.imageFriend.sprite = fromAnonymousFBUser;
                    fgFrame.labelPlayerName.text = "Anonymous";
                }
                else
                {
                    if (fbInfo.user_profilePic != null)
                    {
                        var rect = new Rect(0, 0, fbInfo.user_profilePic.width, fbInfo.user_profilePic.height);
                        // Makes a full-texture sprite with a centred pivot at 100 pixels per unit.
                        var sprite = Sprite.Create(fbInfo.user_profilePic, rect, new Vector2(0.5f, 0.5f), 100);
                        fgFrame.imageFriend.sprite = sprite;
                    }
                    else
                        fgFrame.imageFriend.sprite = fromAnonymousFBUser;

                    fgFrame.labelPlayerName.text = fbInfo.user_name;
                }
            }
            else if(!holder.sender.Contains(FROM_IAP_FORMAT))
            {
                string chestID = holder.sender.Replace("Chest ", string.Empty);
                fgFrame.imageFriend.sprite = chestRewardMenu.GetSpriteForChest(chestID);
                fgFrame.labelPlayerName.text = string.Empty;
            }
            else
            {
                fgFrame.imageFriend.sprite = fromIAP;
                fgFrame.labelPlayerName.text = string.Empty;
            }

            // Looks up the album sticker by the name CreateSticker gave it; an unknown ID leaves
            // the frame without a sticker.
            var stickerSource = parentForAllStickers.Find(holder.stickerID);
            if (stickerSource != null)
            {
                var copiedSticker = Instantiate(stickerSource.gameObject, fgFrame.parentForSticker).transform;
                copiedSticker.gameObject.SetActive(true);
                copiedSticker.localPosition = Vector3.zero;
                copiedSticker.localScale = Vector3.one;
            }
        }

        // Sizes the content height to fit the list. Example: 4 new stickers with 120-unit frames
        // gives 480.
        parentForFBRequests.sizeDelta = parentForFBRequests.sizeDelta.SetY(SaveManager.Data.stickerData.GetNewStickers().Count * frameSizeY);
    }

    void UpdateStickersUI(bool showImmediate = true)
    {
        UpdateMainStickersUI();
        UpdateNewlyAvailableStickersUI(showImmediate);
    }

}
